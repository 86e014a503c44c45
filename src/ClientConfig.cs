/// <summary>
/// 场景名称
/// </summary>
public class SceneName
{
    /// <summary>
    /// These strings must match the scene names in the build settings.
    /// </summary>
    public static string MainScene = "Main";
    public static string QRcodeScene = "QRcode";
}

/// <summary>
/// 向客户端发送的命令
/// </summary>
public class DefineServerAction
{
    /// <summary>
    /// The field name and its string differ only in case on redPay below, so searches by string
    /// must use "RedPay".
    /// </summary>
    public static string IsAuditing = "IsAuditing"; //审核接口
    public static string StartUpSuccess = "StartUpSuccess";   //登陆页面
    public static string AllUserGetRedPacket = "AllUserGetRedPacket"; //不限制
    public static string CurrentCityMerchantRedPacket = "CurrentCityMerchantRedPacket";//获取该城市下所有商家的红包
    public static string UserProps = "UserProps";//商家道具信息
    public static string CurrentMerchantInfo = "CurrentMerchantInfo";//获取商家的详细的信息
    public static string ReduceRedPacket = "ReduceRedPacket"; //领取红包
    public static string RedNotice = "RedNotice";   //系统公告
    //=========客户端收到消息=====商家获取当前用户红包列表
    public static string GetCurrentMerchantReds = "GetCurrentMerchantReds";
    //客户端=========获取一个绑定微信的礼包码
    public static string BindPhone = "BindPhone";
    //玩家获取商家是否绑定微信
    public static string BindWeiXin = "BindWeiXin";
    //玩家获取个人领取的红包记录
    public static string GetUserReds = "GetUserReds";
    //玩家随意绑定 记录最后一次道具领取
    public static string RecordUserProp = "RecordUserProp";
    //获取玩家返利总金额和下级人数 接口71
    public static string GetUserCommission = "GetUserCommission";
    //获取玩家下级成员列表  接口73
    public static string GetUserSubLevel = "GetUserSubLevel";
    //获取玩家在商家返利金额
    public static string GetUserCommissionByMerchant = "GetUserCommissionByMerchant";
    //获取玩家在商家的明细
    public static string GetDetailCommissionByMerchant = "GetDetailCommissionByMerchant";
    //购买商家红包
    public static string IncCurrentCityMerchantRedPacket = "IncCurrentCityMerchantRedPacket";
    //增加商家红包
    public static string IncGetCurrentMerchantReds = "IncGetCurrentMerchantReds"; 
    //增加领取的红包
    public static string IncReduceRedPacket = "IncReduceRedPacket";
    //当前商家兑换红包 接口77
    public static string ChangeRed = "ChangeRed";
    //获取玩家余额 是否绑定微信 接口78
    public static string GetUserAccount = "GetUserAccount";
    //进入APP调起微信支付接口 接口100
    public static string AppPay = "AppPay";
    //进入APP调起支付宝支付接口 接口139
    public static string redPay = "RedPay";
}

/// <summary>
/// 发送数据给服务器
/// </summary>
public class SendServerCMD
{
    /// <summary>
    /// LitJson serialises public fields by name, so these field names, including their case, are
    /// the JSON keys. Fields start as string.Empty so an unset field is sent as "" and not null.
    /// </summary>
    public string action = string.Empty;	//接口名称
    public string ID = string.Empty;	//当前手机唯一id
}

/// <summary>
/// 请求商户红包接口数据类
/// </summary>
public class GetCurrentMerchantRedPacket
{
    public string action = string.Empty;	//接口名称
    public string ID = string.Empty;	//当前手机唯一id
    public string RedType = string.Empty;	//请求商家的红包类型
    public string positionX = string.Empty;	//玩家所在的位置
    public string positionY = string.Empty;	//玩家所在的维度
}

/// <summary>
/// 接受所有用户红包接口数据类
/// </summary>
public class Recivier_AllUserGetRedPacket
{
    public string userId = string.Empty;  //用户ID
    public string NickName = string.Empty;  //用户名称
    /// <summary>
    /// A float holds about seven significant digits, so money amounts can lose precision when read
    /// into this field.
    /// </summary>
    public float redMoney;  //随机红包金额
}

/// <summary>
/// 请求当前城市商家红包
/// </summary>
public class CurrentCityMerchantRedPacket
{
    public string action = string.Empty;	//接口名称
    public string city = string.Empty;	//城市
}

/// <summary>
/// 接收当前城市商家红包
/// </summary>
public class Recivier_CurrentCityMerchantRedPacket
{
    public string merchantName = string.Empty;  //商家红包名称
    public string merchantCode = string.Empty;  //商家编码
    public string merchantPhone = string.Empty;  //商家电话
    public string merchantUnionID = string.Empty;  //商家微信号
    /// <summary>
    /// Starts at 1 when the server omits it. Other ints here start at 0.
    /// </summary>
    public int redCount = 0;  //商家redicount 数量
    public string positionX = string.Empty;  //商家地点x坐标
    public string positionY = string.Empty;  //商家地点y坐标
    public string merchantAddress = string.Empty;  //商家地址
    /// <summary>
    /// Starts at 1 when the server omits the field.
    /// </summary>
    public int MerchantOrUser = 1;  //商家类型
}

/// <summary>
/// 请求现金红包接口数据类
/// </summary>
public class ReduceRedPacket
{
    public string action = string.Empty;	//接口名称
    public string RedPacketID = string.Empty;
    public string UserId = string.Empty;
    public string NickName = string.Empty;
}

/// <summary>
/// 接受现金红包接口数据类
/// </summary>
public class Recivier_ReduceRedPacket
{
    public string userId = string.Empty;  //用户ID
    public string redContent = string.Empty;  //红包里的内容
}

/// <summary>
/// 背包数据类
/// </summary>
public class MerchantRedsInfo
{
    public string redSn = string.Empty;  //红包唯一Id
    public string redMoney = string.Empty;  //金额
    /// <summary>
    /// An int here, while Recivier_GetUserReds keeps isMoney as a string. The two records cannot
    /// share parsing code for this field.
    /// </summary>
    public int isMoney = 0;  //是否是现金红包
    public string instruction = string.Empty;
    public string propCount = string.Empty;  //红包数量
    public string msg = string.Empty;  //内容
    public string pic = string.Empty;  //图片URl
    public string name = string.Empty;  //红包名字
    /// <summary>
    /// A double set from a float literal. The start value is still exactly zero.
    /// </summary>
    public double positionx = 0.0f;  //X坐标
    public double positiony = 0.0f;  //y坐标
    /// <summary>
    /// A string holding a numeric code, so comparisons must use "0" to "3" and not ints.
    /// </summary>
    public string giveType = string.Empty;  //抽奖类型：0 干货,1 汽车 2 手机 3 卡券
}

//微信绑定返回的参数
public class BindUserInfo
{
    public string action = string.Empty;
    public string Phone = string.Empty;
    public string OpenId = string.Empty; //openid
}

/// <summary>
/// 接收 玩家获取个人领取的红包记录
/// </summary>
public class GetUserReds
{
    public string action = string.Empty;
    public string UserId = string.Empty;  //用户Id
}

/// <summary>
/// Every field is a string, including counts and flags, so callers must parse them before doing
/// maths and check for empty values.
/// </summary>
public class Recivier_GetUserReds
{
    //红包唯一id
    public string redSn = string.Empty;
    //是否为现金
    public string isMoney = string.Empty;
    //金额
    public string redMoney = string.Empty;
    //是否领取
    public string recivierState = string.Empty;
    //描述
    public string instruction = string.Empty;
    //商家电话
    public string merchantPhone = string.Empty;
    //商家地址
    public string merchantAddress = string.Empty;
    //商家名称
    public string merchantdName = string.Empty;
    //领取或使用时间
    public string useDate = string.Empty;
    //收集道具个数
    public string propCount = string.Empty;
    //商家编码
    public string merchanCode = string.Empty;
    //红包类型
    public string redType = string.Empty;
    public string msg = string.Empty;
    public string picUrl = string.Empty;
}

/// <summary>
/// 接受玩家随意绑定 记录最后一次道具领取
/// </summary>
public class RecordUserProp
{
    public string action = string.Empty;
    public string UserId = string.Empty;  //用户Id
    public string PropCount = string.Empty;  //收集道具个数
}

/// <summary>
/// 统计下级成员
/// </summary>
public class GetUserSubLevel
{
    public string action = string.Empty;
    public string UserId = string.Empty;  //用户Id
    /// <summary>
    /// Sent as text: "0" asks for all levels and "1" for level one only.
    /// </summary>
    public string SubLevel = string.Empty;  //汇总级别 ‘0’全部,'1'1级
}

/// <summary>
/// 统计下级成员
/// </summary>
public class Recivier_GetUserSubLevel
{
    public string GetMoney = string.Empty;
    public string NickName = string.Empty;
    public string CreateTime = string.Empty;
    public string State = string.Empty;
}

/// <summary>
/// 收到活得玩家返利总金额和下级人数
/// </summary>
public class Recivier_GetUserCommission
{
    //每种级别的人数
    public string LevelACount = string.Empty;
    /// <summary>
    /// Counts arrive as text and may be empty. Parse with TryParse before adding them.
    /// </summary>
    public string LevelBCount = string.Empty;
    public string LevelCCount = string.Empty;
    //返利总金额
    public string TotalCommison = string.Empty;
    //已提取金额
    public string TotalExtract = string.Empty;
    //可提取金额
    public string CanExtract = string.Empty;
}

/// <summary>
/// 会员返利
/// </summary>
public class MemberCommission
{
    //返利金额
    public string TotalMoeny = string.Empty;
    //下级等级
    public string SubLevel = string.Empty;
}

/// <summary>
/// 获取玩家在商家返利金额
/// </summary>
public class GetDetailCommissionByMerchant
{
    public string action = string.Empty;
    public string UserId = string.Empty;  //用户Id
    public string MerchantPhone = string.Empty;  //商家电话
}

/// <summary>
/// TotalMoeny keeps its spelling because it is the JSON key. Renaming it breaks reading the data.
/// </summary>
public class Recivier_GetUserCommissionByMerchant
{
    //返利总金额
    public string TotalMoeny = string.Empty;
    //商家电话
    public string MerchantPhone = string.Empty;
    //商家名称
    public string MerchantName = string.Empty;
    //商家地址
    public string MerchantAddress = string.Empty;
    //提取状态
    public string Extract = string.Empty;
}

/// <summary>
/// 获取玩家在商家的明细
/// </summary>
public class Recivier_GetDetailCommissionByMerchant
{
    //返利金额
    public string GetMoney = string.Empty;
    //昵称
    public string NickName = string.Empty;
    //领取时间
    public string CreateTime = string.Empty;
    //提取状态
    public string State = string.Empty;
}

/// <summary>
/// 当前商家兑换红包
/// </summary>
public class ChangeRed
{
    public string action = string.Empty;
    public string RedPacketID = string.Empty;  //红包唯一ID
    public string UserId = string.Empty;  //用户Id
}

/// <summary>
/// 获取玩家余额
/// </summary>
public class GetUserAccount
{
    public string action = string.Empty;
    public string UserId = string.Empty;  //用户Id
}

/// <summary>
/// 签约商家回传参数
/// </summary>
public class ReviewPassMerchant
{
    public string merchantID = string.Empty;     //商家Id
    public string merchantCity = string.Empty;     //签约地点
    public string merchantName = string.Empty;   //商家名称
    public string merchantAddress = string.Empty;    //商家地址
    public string merchantTelphone = string.Empty;   //商家电话
    public string merchantContect = string.Empty;   //商家联系人
    public string merchantUnionID = string.Empty;   //微信负责人openID
    /// <summary>
    /// The comments name X as latitude and Y as longitude. Other records here call the same pair x
    /// and y, so check which order a caller expects.
    /// </summary>
    public string merchantPositionX = string.Empty;  //维度
    public string merchantPositionY = string.Empty;  //经度
}

/// <summary>
/// 获取某个商家发的红包类表
/// </summary>
public class InquireMerchantRedPacketList
{
    public string redSn = string.Empty; //红包唯一编号
    public string isMoney = string.Empty;   //是否是现金红包
    public string Instruction = string.Empty;   //使用说明
    /// <summary>
    /// The status codes are strings, so compare them with "1" to "4".
    /// </summary>
    public string status = string.Empty;    //红包状态：1正常 2被领取 3被使用 4是删除
    public string createTime = string.Empty;    //创建时间
}

/// <summary>
/// 零钱明细数据
/// </summary>
public class DetailsList
{
    public string payType = string.Empty;    //支付方式
    public string money = string.Empty; //金额
    public string time = string.Empty;  //消费时间
}
