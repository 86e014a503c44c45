/// <summary>
/// These numbers go to the SDK as the account type. Changing a value changes how accounts are
/// classified.
/// </summary>
public enum AccountType
{
    /// <summary>
    /// 匿名
    /// </summary>
    ANONYMOUS = 0,
    /// <summary>
    /// 通用
    /// </summary>
    REGISTERED = 1,
    /// <summary>
    /// 新浪
    /// </summary>
    SINA_WEIBO = 2,
    /// <summary>
    /// 腾讯
    /// </summary>
    QQ = 3,
    /// <summary>
    /// 腾讯微博
    /// </summary>
    QQ_WEIBO = 4,
    /// <summary>
    /// 91通行证
    /// </summary>
    ND91 = 5,

    /// <summary>
    /// No values are defined for 7 to 10. The custom types start at 11.
    /// </summary>
    WEIXIN = 6,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE1 = 11,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE2 = 12,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE3 = 13,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE4 = 14,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE5 = 15,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE6 = 16,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE7 = 17,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE8 = 18,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE9 = 19,
    /// <summary>
    /// 自定义
    /// </summary>
    TYPE10 = 20,
}

/// <summary>
/// 角色性别
/// </summary>
public enum Gender
{
    /// <summary>
    /// 未知
    /// </summary>
    UNKNOW = 0,
    /// <summary>
    /// 男
    /// </summary>
    MALE = 1,
    /// <summary>
    /// 女
    /// </summary>
    FEMALE = 2,
}
