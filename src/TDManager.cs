/*
 * Wraps the TalkingData game analytics SDK in a MonoBehaviour whose first awakened instance is
 * published through a static field. Callers start the SDK with OnStart, then Login fills in the
 * account, and each remaining method reports one kind of activity. Most reports are custom events
 * built from a fresh dictionary of named parameters; purchases and item use go through TDGAItem,
 * and arrow top-ups through TDGAVirtualCurrency. BeginBuyArrow and EndBuyArrow share the orderID
 * field, so a charge success always reports the order ID stored by the most recent BeginBuyArrow
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TDManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake and null until then.
    /// </summary>
    public static TDManager instance = null;
    string orderID;

    void Awake()
    {
        // A later instance leaves the existing reference untouched, so instance keeps pointing at
        // the first one, and the later object is not destroyed.
        if (instance == null)
        {
            instance = this;

        }
    }

    /// <summary>
    /// 启动统计，整个程序的生命周期内使用一次
    /// </summary>
    public void OnStart(string address)
    {
        // The address is passed straight through as the SDK's second start argument.
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", address);
    }

    /// <summary>
    /// 登陆账号
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="userName"></param>
    /// <param name="gender">Gender.FEMALE</param>
    /// <param name="address">"抚州"</param>
    public void Login(string userId, string userName, Gender gender, string address)
    {
        Debug.Log("Login ======> "+userId);
        // SetAccount returns the account object that the setters below configure; every login is
        // recorded as REGISTERED whatever the caller passes.
        TDGAAccount account = TDGAAccount.SetAccount(userId);//设置账户id 
        account.SetAccountName(userName);//设置账户昵称
        account.SetAccountType(AccountType.REGISTERED);//设置账户类型
        account.SetGender(gender);//设置性别，可不设置，不设置时为UNKNOW
        account.SetGameServer(address);//服务器地址
    }

    /// <summary>
    /// 奖励
    /// </summary>
    /// <param name="item">道具id</param>
    /// <param name="amount">道具数量</param>
    public void GetRewards(string item, int amount)
    {
        Debug.Log("获得奖励 ======> " + item + ":" + amount);
        // A new dictionary is built for each call; its keys and the event name are sent exactly as
        // written.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("道具ID", item);
        data.Add("道具数量", amount);
        TalkingDataGA.OnEvent("奖励道具", data);
    }

    /// <summary>
    /// 购买道具
    /// </summary>
    /// <param name="item">道具id</param>
    /// <param name="amount">道具数量</param>
    /// <param name="price">花费的飞机豆数量</param>
    public void Buy(string item, int amount, double price)
    {
        Debug.Log("购买道具 ======> " + item + ":" + amount + ":" + price);
        // All three arguments are forwarded unchanged to TDGAItem.OnPurchase.
        TDGAItem.OnPurchase(item, amount, price);
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="item">道具id</param>
    /// <param name="amount">道具数量</param>
    /// <param name="price">剩余的飞机豆数量</param>
    public void Use(string item, int amount, double price)
    {
        Debug.Log("使用道具 ======> " + item + ":" + amount + ":" + price);
        // price only reaches the log; OnUse is given just the item and the amount.
        TDGAItem.OnUse(item, amount);
    }

    /// <summary>
    /// 提现
    /// </summary>
    public void Withdrawal(int money)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("提现金额", money);
        // The count parameter is fixed at 1, so each call reports exactly one withdrawal with
        // money as its amount.
        data.Add("提现次数", 1);
        TalkingDataGA.OnEvent("提现", data);
    }
    /// <summary>
    /// 领取优惠券
    /// </summary>
    public void ReceiveCoupon()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Each call reports a single coupon.
        data.Add("优惠券数量", 1);
        TalkingDataGA.OnEvent("领取优惠券", data);
    }
    /// <summary>
    /// 已领取现金红包红包和数量
    /// </summary>
    /// <param name="money"></param>
    public void ReceiveMoney(float money)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // money is a float here, while UserSendMoney and the merchant methods pass whole-number
        // amounts.
        data.Add("红包金额", money);
        data.Add("红包数量", 1);
        TalkingDataGA.OnEvent("已领取现金红包和数量", data);
    }
    /// <summary>
    /// 已抢优惠券
    /// </summary>
    public void GrabCoupon()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("优惠券数量", 1);
        TalkingDataGA.OnEvent("已抢优惠券", data);
    }
    /// <summary>
    /// 已抢现金红包
    /// </summary>
    /// <param name="money"></param>
    public void GrabMoney(float money)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("红包金额", money);
        data.Add("红包数量", 1);
        TalkingDataGA.OnEvent("已抢现金红包", data);
    }
    /// <summary>
    /// 个人用户发的现金红包
    /// </summary>
    /// <param name="money"></param>
    /// <param name="count"></param>
    public void UserSendMoney(int money,int count)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Unlike the grab events, the count comes from the caller rather than being fixed at 1.
        data.Add("红包金额", money);
        data.Add("红包数量", count);
        TalkingDataGA.OnEvent("用户发的现金红包", data);
    }
    /// <summary>
    /// 个人用户发的其他现金红包
    /// </summary>
    /// <param name="money"></param>
    /// <param name="count"></param>
    public void RecordUserSendMoney(int money, int count)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // These parameter keys differ from the ones UserSendMoney uses for the same two values, so
        // the two events do not share parameter names.
        data.Add("个人红包金额", money);
        data.Add("个人红包数量", count);
        TalkingDataGA.OnEvent("全市发的个人现金红包", data);
    }

    /// <summary>
    /// 个人用户抢的其他现金红包
    /// </summary>
    /// <param name="money"></param>
    public void GrabUserMoney(float money)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The keys match GrabMoney, but the event name is different, so the two are reported as
        // separate events.
        data.Add("红包金额", money);
        data.Add("红包数量", 1);
        TalkingDataGA.OnEvent("全市已抢现金红包", data);
    }
    /// <summary>
    /// 商家发的优惠券
    /// </summary>
    /// <param name="count"></param>
    public void MerchantSendCoupon(int count)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("优惠券数量", count);
        TalkingDataGA.OnEvent("商家发的优惠券", data);
    }
    /// <summary>
    /// 商家发的现金红包
    /// </summary>
    /// <param name="money"></param>
    /// <param name="count"></param>
    public void MerchantSendMoney(int money, int count)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("红包金额", money);
        data.Add("红包数量", count);
        TalkingDataGA.OnEvent("商家发的现金红包", data);
    }





    /// <summary>
    /// 开始购买箭矢
    /// </summary>
    /// <param name="orderid">订单号</param>
    /// <param name="buyCount">支付箭矢个数</param>
    /// <param name="money">金额</param>
    /// <param name="arrowCount">赠送箭矢个数</param>
    public void BeginBuyArrow(string orderid, string buyCount, double money, double arrowCount)
    {
        // Stored so that EndBuyArrow can report success without an argument; a second
        // BeginBuyArrow before EndBuyArrow overwrites it, so only the later order is marked
        // successful.
        orderID = orderid;
        // The item label is built from buyCount, e.g. "8" gives "箭 8"; after it come the money,
        // the currency code, arrowCount and a fixed payment type.
        TDGAVirtualCurrency.OnChargeRequest(orderid, "箭 " + buyCount, // 保证虚拟币单位和货币单位一致
            money, "CNY", arrowCount, "weixin");//充值5块买了8枚，赠送3枚
    }

    public void EndBuyArrow()
    {
        // Call this only after BeginBuyArrow; if it runs first, orderID is still null.
        TDGAVirtualCurrency.OnChargeSuccess(orderID);
    }

    public void UseArrow(string item, int amount, double price)
    {
        // Makes the same SDK call as Buy but writes nothing to the log.
        TDGAItem.OnPurchase(item, amount, price);
    }

    public void Shared()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("分享次数", 1);
        TalkingDataGA.OnEvent("分享", data);
    }

    public void SingIn(int count)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The sign-in count is fixed at 1 per call; count is the number of arrows granted for this
        // sign-in.
        data.Add("签到次数", 1);
        data.Add("签到送箭数量", count);
        TalkingDataGA.OnEvent("签到", data);
    }
}
