/*
 * Sends the client's server requests and applies the replies to shared static state and to the UI.
 * SendServerData works at once: it builds one message object per action, serializes it with
 * JsonUtility and passes it to TongXing.SendMessage. Every other method is an IEnumerator meant to
 * run as a Unity coroutine. Each one posts a form, a query string or a raw body through WWW or
 * UnityWebRequest, waits for the reply and parses its JSON with LitJson. Replies are judged by an
 * "id" code, where "100" is the handled success, or by a "success" value compared to "True".
 * Results go into Constant's static lists and flags, into PlayerPrefs and into panels pushed
 * through UIManager, and several successes go on to call StartUp methods.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SendManager {
    /// <summary>
    /// Picks the message shape by comparing action with DefineServerAction constants. args carries
    /// the main value (a user id, city or red packet id), and args2/args3 carry extras whose
    /// meaning depends on the branch. An action that matches no branch sends nothing and raises no
    /// error. Some branches show UILoadingPanel before sending, and nothing in this method hides it
    /// again.
    /// </summary>
    public static void SendServerData(string action, string args, string args2 = "", string args3 = "")
    {
        if (action.Equals(DefineServerAction.AllUserGetRedPacket) || action.Equals(DefineServerAction.UserProps) || action.Equals(DefineServerAction.IncGetCurrentMerchantReds)) {
            TongXing.SendMessage(JsonUtility.ToJson(new SendServerCMD() { action = action, ID = args }));
        } else if (action.Equals(DefineServerAction.GetCurrentMerchantReds)) {
            // args3 must be an "x,y" pair. For example, "120.1,30.2" gives positionX "120.1" and
            // positionY "30.2". A value without a comma makes the [1] index throw
            // IndexOutOfRangeException before anything is sent.
            TongXing.SendMessage(JsonUtility.ToJson(new GetCurrentMerchantRedPacket() { action = action, ID = args, RedType = args2, positionX = args3.Split(',')[0], positionY = args3.Split(',')[1] }));
        } else if (action.Equals(DefineServerAction.CurrentCityMerchantRedPacket) || action.Equals(DefineServerAction.IncCurrentCityMerchantRedPacket)) {
            UILoadingPanel.Init.Show();
            TongXing.SendMessage(JsonUtility.ToJson(new CurrentCityMerchantRedPacket() { action = action, city = args }));
        } else if (action.Equals(DefineServerAction.RecordUserProp)) {
            TongXing.SendMessage(JsonUtility.ToJson(new RecordUserProp() { action = action, UserId = args, PropCount = args2 }));
        } else if (action.Equals(DefineServerAction.ReduceRedPacket) || action.Equals(DefineServerAction.IncReduceRedPacket)) {
            // args2 is ignored here and the red packet id is read from args3, so callers must pass
            // it third. NickName comes from PlayerPrefs, which GetMerchant overwrites with the
            // merchant name after a passed review.
            TongXing.SendMessage(JsonUtility.ToJson(new ReduceRedPacket() { action = action, UserId = args, RedPacketID = args3, NickName = PlayerPrefs.GetString(Constant.nickName) }));
        } else if (action.Equals(DefineServerAction.GetUserCommission) || action.Equals(DefineServerAction.GetUserCommissionByMerchant)) {
            UILoadingPanel.Init.Show();
            // Both commission actions reuse the GetUserReds message shape, because they only need
            // action and UserId.
            TongXing.SendMessage(JsonUtility.ToJson(new GetUserReds() { action = action, UserId = args }));
        } else if (action.Equals(DefineServerAction.GetUserReds)) {
            TongXing.SendMessage(JsonUtility.ToJson(new GetUserReds() { action = action, UserId = args }));
        } else if (action.Equals(DefineServerAction.GetUserSubLevel)) {
            UILoadingPanel.Init.Show();
            TongXing.SendMessage(JsonUtility.ToJson(new GetUserSubLevel() { action = action, UserId = args, SubLevel = args2}));
        } else if (action.Equals(DefineServerAction.GetDetailCommissionByMerchant)) {
            UILoadingPanel.Init.Show();
            TongXing.SendMessage(JsonUtility.ToJson(new GetDetailCommissionByMerchant() { action = action, UserId = args, MerchantPhone = args2 }));
        } else if (action.Equals(DefineServerAction.IsAuditing)) {
            // This message is written as literal JSON with no fields other than action.
            TongXing.SendMessage("{\"action\":\"IsAuditing\"}");
        } else if (action.Equals(DefineServerAction.ChangeRed)) {
            // The argument order is reversed compared with most branches: args is the red packet
            // id and args2 is the user id.
            TongXing.SendMessage(JsonUtility.ToJson(new ChangeRed() {action = action, RedPacketID = args, UserId = args2 }));
        } else if (action.Equals(DefineServerAction.GetUserAccount)) {
            TongXing.SendMessage(JsonUtility.ToJson(new GetUserAccount() { action = action, UserId = args }));
        }
    }
    /// <summary>
    /// 新的登陆 规则:以前的人还是以unionid为准 新的人需要用Openid
    /// </summary>
    /// <param name="openid"></param>
    /// <returns></returns>
    public static IEnumerator NewLogin(string openid,string nickname)
    {
        // The loading panel shown here is hidden in both the network-error branch and the
        // parsed-reply branch.
        UILoadingPanel.Init.Show();
        string action = Hash.EncryptDES("login");
        string userid = Hash.EncryptDES(openid);
        string nikenameTemp = Hash.EncryptDES(nickname);
        // The sign is built from the plain values, not the encoded ones, and covers only action
        // and userid, so nickname travels unsigned. For openid "abc", the string
        // "action=login&userid=abc" is hashed with GetMd5Hash and then passed through EncryptDES.
        string VerificationCodeTemp = string.Format("action={0}&userid={1}", "login", openid);
        string sign = Hash.EncryptDES(Hash.GetMd5Hash(VerificationCodeTemp));
        string[] paramAes = new string[3] { "action=" + action, "userid=" + userid, "sign=" + sign };
        string OfficialServerIP = "http://203.0.113.10/index.aspx";
        //获取登陆后的相关信息
        string url = OfficialServerIP + "?action=" + action + "&userid=" + userid + "&nickname=" + nikenameTemp + "&sign=" + sign;
        Debug.Log(url);
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            // Only isNetworkError is checked, so an HTTP error status still reaches the else
            // branch and its body is parsed as JSON.
            yield return request.Send();
            if (request.isNetworkError)
            {
                // On a transport failure, the reconnect panel is pushed and "login" is stored in
                // the static UIReconnectPanel.sendMsg.
                Debug.Log("NetworkError:" + request.error);
                UILoadingPanel.Init.Hide();
                UIManager.Instance.PushPanel(UIPanelType.UIReconnectPanel);
                UIReconnectPanel.sendMsg = "login";
            }
            else
            {
                Debug.Log(request.downloadHandler.text);
                // The reply must contain "id" and "msg" keys; msg is read but not used in any
                // branch.
                JsonData data = JsonMapper.ToObject(request.downloadHandler.text);
                string id = data["id"].ToString();
                string msg = data["msg"].ToString();

                UILoadingPanel.Init.Hide();
                switch (id)
                {
                    case "100":
                        // The login flag and the server-assigned user id are saved to PlayerPrefs
                        // here. TDManager.Login below then reads the user id back from
                        // PlayerPrefs, so this write must come first.
                        PlayerPrefs.SetString(Constant.loginSuccess, "true");
                        PlayerPrefs.SetString(Constant.userID, data["serverId"].ToString());
                        // A panel is popped only when the stack holds more than one, so the bottom
                        // panel stays.
                        if(UIManager.Instance.getStackCount() != 1)
                        {
                            UIManager.Instance.PopPanel();
                        }
                        // The gender comes from the giveType preference: "1" is MALE, "2" is
                        // FEMALE, and any other value, including an unset one, stays UNKNOW.
                        Gender gender = Gender.UNKNOW;
                        if (PlayerPrefs.GetString(Constant.giveType).Equals("1"))
                        {
                            gender = Gender.MALE;
                        } else if (PlayerPrefs.GetString(Constant.giveType).Equals("2"))
                        {
                            gender = Gender.FEMALE;
                        }
                        TDManager.instance.Login(PlayerPrefs.GetString(Constant.userID), PlayerPrefs.GetString(Constant.nickName), gender,Constant.currentLoaction);
                        GameObject.FindObjectOfType<StartUp>().GetUserInfo();
                        break;
                    // "1001" is only logged; no panel is pushed and the loading panel is already
                    // hidden.
                    case "1001":
                        Debug.Log("用户不存在");
                        break;
                    // Every other id is treated like a network error and pushes the reconnect
                    // panel with sendMsg set to "login".
                    default:
                        UIManager.Instance.PushPanel(UIPanelType.UIReconnectPanel);
                        UIReconnectPanel.sendMsg = "login";
                        break;
                }
            }
        }
    }
    /// <summary>
    /// 登陆风控
    /// </summary>
    /// <param name="openid">unionid</param>
    /// <returns></returns>
    public static IEnumerator SendLoginSuccess(string openid,string nickname)
    {
        // Encodes and signs the same way as NewLogin, but sends the fields as a POST form through
        // WWW instead of a query string. Failures show a tip and pop a panel instead of pushing
        // the reconnect panel.
        Debug.Log("nikename:" + nickname);
        UILoadingPanel.Init.Show();
        string action = Hash.EncryptDES("login");
        string userid = Hash.EncryptDES(openid);
        string nikenameTemp = Hash.EncryptDES(nickname);
        string VerificationCodeTemp = string.Format("action={0}&userid={1}", "login", openid);
        string sign = Hash.EncryptDES(Hash.GetMd5Hash(VerificationCodeTemp));
        string[] paramAes = new string[3] { "action=" + action, "userid=" + userid, "sign=" + sign };
        string testServerIP = "http://server.example:81/index.aspx";
        string OfficialServerIP = "http://203.0.113.10/index.aspx";
        WWWForm form = new WWWForm();
        form.AddField("action", action);
        form.AddField("userid", userid);
        form.AddField("nickname", nikenameTemp);
        form.AddField("sign", sign);
        WWW www = new WWW(OfficialServerIP, form);
        yield return www;
        // The loading panel is hidden as soon as the reply arrives, before parsing, so every
        // branch below runs with it already hidden.
        UILoadingPanel.Init.Hide();
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            string id = jsonData["id"].ToString();
            string msg = jsonData["msg"].ToString();
            switch (id)
            {
                case "100":
                    PlayerPrefs.SetString(Constant.loginSuccess, "true");
                    PlayerPrefs.SetString(Constant.userID, jsonData["serverId"].ToString());
                    if (UIManager.Instance.getStackCount() != 1)
                    {
                        UIManager.Instance.PopPanel();
                    }
                    // When JudgmentLoginDate returns true, a tip is shown and a prop count of "3"
                    // is recorded. The user passed to RecordUserProp is the stored weixinOpenID
                    // preference, not the openid parameter.
                    if(Constant.JudgmentLoginDate())
                    {
                        TipsManager.Instance().OnShowTips("恭喜,每日登录获得3支箭", 3f, -300f);
                        SendServerData(DefineServerAction.RecordUserProp, PlayerPrefs.GetString(Constant.weixinOpenID), "3");
                    }
                    GameObject.FindObjectOfType<StartUp>().GetUserInfo();
                    break;
                case "1001":
                    Debug.Log("用户不存在");
                    break;
                // An unknown id and a transport error (below) both show a tip and pop the top
                // panel when more than one panel is stacked.
                default:
                    TipsManager.Instance().OnShowTips("网络出错，请稍候再试", 3f, -300f);
                    if (UIManager.Instance.getStackCount() != 1)
                    {
                        UIManager.Instance.PopPanel();
                    }
                    break;
            }
        }
        else
        {
            Debug.Log("login error:" + www.error);
            TipsManager.Instance().OnShowTips("服务器无法连接，请稍候再试", 3f, -300f);
            if (UIManager.Instance.getStackCount() != 1)
            {
                UIManager.Instance.PopPanel();
            }
        }
    }
    //苹果审核
    public static IEnumerator appstoreAudit()
    {
        // Only the encoded action is posted; this request carries no user id and no sign.
        string action = Hash.EncryptDES(DefineServerAction.IsAuditing);
        string testServerIP = "http://server.example:81/index.aspx";
        string OfficialServerIP = "http://203.0.113.10/index.aspx";
        string url = OfficialServerIP;
        WWWForm form = new WWWForm();
        form.AddField("action", action);
        WWW www = new WWW(url, form);
        yield return www;
        if(www.error == null)
        {
            Debug.Log("苹果审核返回数据:" + www.text);
            JsonData data = JsonMapper.ToObject(www.text);
            string id = data["id"].ToString();
            switch (id)
            {
                case "100":
                    // Constant.isAppstoreAudit is set to true only when isauditing compares equal
                    // to the string "true"; every other value sets it to false.
                    if (data["isauditing"].Equals("true"))
                    {
                        Constant.isAppstoreAudit = true;
                    }
                    else
                    {
                        Constant.isAppstoreAudit = false;
                    }
                    // StartUp.OnLogin is called after a "100" reply and also after a transport
                    // error (below), so a failed check does not stop login. A "1001" reply or any
                    // other id does not call it.
                    GameObject.FindObjectOfType<StartUp>().OnLogin();
                    break;
                case "1001":
                    break;
                default:
                    TipsManager.Instance().OnShowTips("网络出错，请稍候再试", 3f, -300f);
                    break;
            }
        }else
        {
            Debug.Log("login error:" + www.error);
            GameObject.FindObjectOfType<StartUp>().OnLogin();
        }
    }
    /// <summary>
    /// 用户提现
    /// </summary>
    /// <param name="unionid"></param>
    /// <param name="cashMoney"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public static IEnumerator UserCash(string unionid,string cashMoney,Action<string> callback)
    {
        // The sign covers action, userid and cashmoney in that order, built from the plain values.
        // The form field is named "Cashmoney", while the signed string uses "cashmoney".
        string action = Hash.EncryptDES("UserCash");
        string userid = Hash.EncryptDES(unionid);
        string Cashmoney = Hash.EncryptDES(cashMoney);
        string VerificationCodeTemp = string.Format("action={0}&userid={1}&cashmoney={2}", "UserCash",unionid, cashMoney);
        string sign = Hash.EncryptDES(Hash.GetMd5Hash(VerificationCodeTemp));
        string OfficialServerIP = "http://server.example/index.aspx";
        string url = OfficialServerIP;
        WWWForm form = new WWWForm();
        form.AddField("action", action);
        form.AddField("userid", userid);
        form.AddField("Cashmoney", Cashmoney);
        form.AddField("sign", sign);
        WWW www = new WWW(url,form);
        yield return www;
        if(www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData data = JsonMapper.ToObject(www.text);
            string id = data["id"].ToString();
            string msg = data["msg"].ToString();
            // On a parsed reply the callback gets the reply's id code; on a transport failure it
            // gets the error text instead, through the same parameter.
            callback(id);
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            callback(www.error);
        }
    }
    /// <summary>
    /// app支付获得prepayid appid money
    /// </summary>
    /// <returns></returns>
    public static IEnumerator AppPay(string payAction,string payMoney,string propCount = "")
    {
        string appidTemp = "YOUR_WECHAT_APP_ID";
        // The user id is read from the weixinOpenID preference, not passed in by the caller.
        string useridTemp = PlayerPrefs.GetString(Constant.weixinOpenID);

        string action = Hash.EncryptDES(payAction);
        string appid = Hash.EncryptDES(appidTemp);
        string money = Hash.EncryptDES(payMoney);
        string userid = Hash.EncryptDES(useridTemp);
        string sign = string.Empty;
        string propcount = string.Empty;
        // Only DefineServerAction.AppPay adds propcount, both to the signed string (last) and to
        // the form below. Other pay actions sign just action, appid, money and userid. For
        // example, AppPay with money "6" and propCount "10" ends the signed string with
        // "&userid=...&propcount=10".
        if(payAction.Equals(DefineServerAction.AppPay))
        {
            propcount = Hash.EncryptDES(propCount);
            string VerificationCodeTemp = string.Format("action={0}&appid={1}&money={2}&userid={3}&propcount={4}", payAction, appidTemp, payMoney, useridTemp, propCount);
            sign = Hash.EncryptDES(Hash.GetMd5Hash(VerificationCodeTemp));
        }else
        {
            string VerificationCodeTemp = string.Format("action={0}&appid={1}&money={2}&userid={3}", payAction, appidTemp, payMoney, useridTemp);
            sign = Hash.EncryptDES(Hash.GetMd5Hash(VerificationCodeTemp));
        }
        string OfficialServerIP = "http://server.example/index.aspx";
        string url = OfficialServerIP;
        WWWForm form = new WWWForm();
        form.AddField("action", action);
        form.AddField("appid", appid);
        form.AddField("money", money);
        form.AddField("userid", userid);
        // This check must stay in step with the sign branch above; otherwise the posted fields
        // would not match what was signed.
        if (payAction.Equals(DefineServerAction.AppPay))
        {
            form.AddField("propcount", propcount);
        }
        form.AddField("sign", sign);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData data = JsonMapper.ToObject(www.text);
            string id = data["id"].ToString();
            switch (id)
            {
                case "100":
                    // A "100" reply must carry all seven payment fields; each one is read before
                    // any hand-off happens.
                    string prepayid = data["prepayid"].ToString();
                    string appidback = data["appid"].ToString();
                    string noncestr = data["noncestr"].ToString();
                    string package = data["package"].ToString();
                    string partnerid = data["partnerid"].ToString();
                    string timestamp = data["timestamp"].ToString();
                    string packageSign = data["sign"].ToString();
                    if (payAction.Equals(DefineServerAction.AppPay))
                    {
                        TDManager.instance.BeginBuyArrow(prepayid, propCount, Convert.ToDouble(payMoney),Convert.ToDouble(propCount));
                    }
                    // Calls the WeixinPay method on the current Unity Android activity through
                    // AndroidJavaClass, so this path depends on the Android player. The argument
                    // order must match that Java method.
                    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        jo.Call("WeixinPay", appidback, partnerid, prepayid, noncestr, timestamp, package, packageSign);
                    }
                    break;
                default:
                    // Any id other than "100" shows a generic network tip and changes no state.
                    TipsManager.Instance().OnShowTips("网络出错，请稍候再试", 3f, -300f);
                    break;
            }
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
    }
    /// <summary>
    /// 获取是否通过审核的商家
    /// </summary>
    /// <returns></returns>
    public static IEnumerator newGetMerchant(string unionId)
    {
        // unionId is appended to the query without escaping, and the reply is only logged; no
        // state or UI changes.
        string url = "http://server.example:8081/appmanage/GetMerchant?unionId=" + unionId;
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.Send();
            if (request.isNetworkError)
            {
                Debug.Log("NetworkError:" + request.error);
            }
            else
            {
                Debug.Log(request.downloadHandler.text);
            }
        }
    }
    public static IEnumerator GetMerchant(string unionId)
    {
        // Maps the merchant review result onto Constant.ReviewState. AduitState 1 stores the
        // merchant and opens the merchant data panel. AduitState 0 and 2 open the user red packet
        // panel. A success value other than "True" sets state 3. Any other AduitState value
        // changes nothing. The loading panel is hidden at the end on every path that does not
        // throw.
        UILoadingPanel.Init.Show();
        string url = "http://server.example:8081/appmanage/GetMerchant";
        WWWForm form = new WWWForm();
        form.AddField("unionId", unionId);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);

            //success='True' 同时AduitState=1表示审核通过进入商家界面
            if (jsonData["success"].ToString().Equals("True"))
            {
                // AduitState is parsed with int.Parse, so a non-integer value throws
                // FormatException.
                if(int.Parse(jsonData["Data"]["AduitState"].ToString()) == 1)
                {
                    // The list is cleared first, so after this branch it holds just this one
                    // merchant.
                    Constant._reviewPassMerchantList.Clear();
                    ReviewPassMerchant reviewPassMerchant = new ReviewPassMerchant();
                    reviewPassMerchant.merchantID = jsonData["Data"]["Id"].ToString();
                    reviewPassMerchant.merchantName = jsonData["Data"]["Name"].ToString();
                    reviewPassMerchant.merchantTelphone = jsonData["Data"]["Phone"].ToString();
                    reviewPassMerchant.merchantAddress = jsonData["Data"]["Address"].ToString();
                    reviewPassMerchant.merchantContect= jsonData["Data"]["ContactsPhone"].ToString();
                    reviewPassMerchant.merchantUnionID = jsonData["Data"]["UnionId"].ToString();
                    reviewPassMerchant.merchantCity = jsonData["Data"]["City"].ToString();
                    reviewPassMerchant.merchantPositionX= jsonData["Data"]["PositionX"].ToString();
                    reviewPassMerchant.merchantPositionY = jsonData["Data"]["PositionY"].ToString();
                    Constant._reviewPassMerchantList.Add(reviewPassMerchant);
                    Constant.ReviewState = 1;
                    // The nickname preference is overwritten with the merchant name, and
                    // SendServerData later sends it as NickName.
                    PlayerPrefs.SetString(Constant.nickName, reviewPassMerchant.merchantName);
                    UIManager.Instance.PushPanel(UIPanelType.UIMerchantDataPanel);
                } else if(int.Parse(jsonData["Data"]["AduitState"].ToString()) == 0)
                {
                    Constant.ReviewState = 0;
                    UIManager.Instance.PushPanel(UIPanelType.UIUserMoneyRedPacketPanel);
                    GameObject.FindObjectOfType<UIUserMoneyRedPacketPanel>().ShowOrHide(true);
                }else if(int.Parse(jsonData["Data"]["AduitState"].ToString()) == 2)
                {
                    Constant.ReviewState = 2;
                    UIManager.Instance.PushPanel(UIPanelType.UIUserMoneyRedPacketPanel);
                    GameObject.FindObjectOfType<UIUserMoneyRedPacketPanel>().ShowOrHide(true);
                }
            }
            else
            {
                UIManager.Instance.PushPanel(UIPanelType.UIUserMoneyRedPacketPanel);
                GameObject.FindObjectOfType<UIUserMoneyRedPacketPanel>().ShowOrHide(true);
                Constant.ReviewState = 3;
            }
        }
        else
        {
            Debug.Log("返回错误数据:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
        UILoadingPanel.Init.Hide();
    }

    public static IEnumerator ApplyMerchant(string merchantCity, string merchantName, string merchantAddress, string merchantContacts, string merchantTelphone, string unionId, string positionX, string positionY, byte[] merchantPic)
    {
        Debug.Log("applymerchant");
        // The image is Base64-encoded and the UTF-8 bytes of that text are posted as the raw body,
        // so 3 image bytes become 4 characters and 4 body bytes. Text fields are escaped with
        // Uri.EscapeDataString, but unionId and the coordinates are appended as they are.
        string bytes = System.Convert.ToBase64String(merchantPic);
        byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(bytes);
        string url = "http://203.0.113.10/uploadfile.aspx?city=" + Uri.EscapeDataString(merchantCity) + "&name=" + Uri.EscapeDataString(merchantName) + "&address=" + Uri.EscapeDataString(merchantAddress) + "&contact=" + Uri.EscapeDataString(merchantContacts) + "&phone=" + Uri.EscapeDataString(merchantTelphone) + "&unionId=" + unionId + "&positionX=" + positionX + "&positionY=" + positionY;
        Debug.Log("url:" + url);
        WWW www = new WWW(url, requestBytes);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            if (jsonData["success"].ToString().Equals("True"))
            {
                TipsManager.Instance().OnShowTips("提交成功", 3f, -300f);
                //存储一个本地状态正在审核
                Constant.ReviewState = 0;
            }
            else
            {
                TipsManager.Instance().OnShowTips("提交失败", 3f, -300f);
            }
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
        // The loading panel is hidden here whichever branch ran, although this method does not
        // show it.
        UILoadingPanel.Init.Hide();
    }

    public static IEnumerator SendMerchantMoneyRedPacket(string uniondId, int redCount, bool isRandom, float money, string giveType, string oneLie, string twoLie, string remark, string postionX, string positionY, byte[] pic, string name)
    {
        // The image goes in the raw body as Base64 text, as in ApplyMerchant. The query key is
        // spelled "postionX" while its partner is "positionY", and the server must see exactly
        // those names. The city comes from StartUp.GetAddress and is escaped.
        string bytes = System.Convert.ToBase64String(pic);
        byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(bytes);
        string url = "http://server.example/GenerateReds.aspx?uniondId=" + uniondId + "&redCount=" + redCount + "&isRandom=" + isRandom.ToString() + "&money=" + money.ToString() + "&giveType=" + giveType + "&oneLie=" + oneLie + "&twoLie=" + twoLie + "&remark=" + Uri.EscapeDataString(remark) + "&postionX=" + postionX + "&positionY=" + positionY + "&city=" + Uri.EscapeDataString(GameObject.FindObjectOfType<StartUp>().GetAddress()) + "&name=" + Uri.EscapeDataString(name);
        Debug.Log("url:" + url);
        WWW www = new WWW(url, requestBytes);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            if (jsonData["success"].ToString().Equals("True"))
            {
                TipsManager.Instance().OnShowTips("发布成功", 3f, -300f);
                // The float money is cast to int, so 9.9 is reported as 9.
                TDManager.instance.MerchantSendMoney((int)money, redCount);
                // On success the current city's merchants are requested again so the new red
                // packet can appear.
                GameObject.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
            }
            else
            {
                TipsManager.Instance().OnShowTips("发布失败", 3f, -300f);
            }
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
        UILoadingPanel.Init.Hide();
    }
    /// <summary>
    /// 商家兑换记录
    /// </summary>
    /// <param name="uniondId"></param>
    /// <param name="redId"></param>
    /// <param name="pageIndex"></param>
    /// <param name="pageSize"></param>
    /// <returns></returns>
    public static IEnumerator GetMerchantRedPacketList(string uniondId, string redId, string redType, int pageIndex, int pageSize)
    {
        // The form keys ("uniondId", "redId", "redType", "pageIndex", "pageSize") are what this
        // request sends.
        UILoadingPanel.Init.Show();
        string url = "http://server.example:8081/appmanage/GetReds";
        WWWForm form = new WWWForm();
        form.AddField("uniondId", uniondId);
        form.AddField("redId", redId);
        form.AddField("redType", redType);
        form.AddField("pageIndex", pageIndex);
        form.AddField("pageSize", pageSize);
        Debug.Log("uniondid:" + uniondId + " redID:" + redId + " redType:" + redType + " pageIndex:" + pageIndex + " pageSize:" + pageSize);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            // The list is cleared and the finish flag reset only after a reply arrives; on a
            // transport error the previous list and flag stay as they were.
            Constant._InquireMerchantRedPacketList.Clear();
            Constant.isInquireMerchantRedPacketFinish = false;
            if (jsonData["success"].ToString().Equals("True"))
            {
                for (int i = 0; i < jsonData["Data"].Count; i++)
                {
                    InquireMerchantRedPacketList inquireMerchantRedPacketList = new InquireMerchantRedPacketList();
                    inquireMerchantRedPacketList.redSn = jsonData["Data"][i]["SN"].ToString();
                    inquireMerchantRedPacketList.Instruction = jsonData["Data"][i]["Instruction"].ToString();
                    inquireMerchantRedPacketList.isMoney = jsonData["Data"][i]["IsMoneyString"].ToString();
                    inquireMerchantRedPacketList.status = jsonData["Data"][i]["RedTypeSting"].ToString();
                    // Strips quotes, slashes, "Date(" and ")" from CreateTime, so "/Date(123)/"
                    // becomes "123".
                    inquireMerchantRedPacketList.createTime = jsonData["Data"][i]["CreateTime"].ToString().Replace("\"", string.Empty).Replace("/", string.Empty).Replace("Date(", string.Empty).Replace(")", string.Empty);
                    Constant._InquireMerchantRedPacketList.Add(inquireMerchantRedPacketList);
                }
                // The flag is set to true only after every row has been added, so code that waits
                // on it sees a complete list.
                Constant.isInquireMerchantRedPacketFinish = true;
            }
            else
            {
                TipsManager.Instance().OnShowTips(jsonData["msg"].ToString(), 3f, -300f);
            }

        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
        UILoadingPanel.Init.Hide();
    }
    /// <summary>
    /// gento商户优惠券
    /// </summary>
    /// <returns></returns>
    public static IEnumerator SendMerchantCoupon(string uniondId, int redCount, string youName,
                                                string giveType, string remark, string postionX, string positionY, string name, byte[] pic)
    {
        // Posts the coupon image as Base64 text in the body, with the other fields in the query
        // string. On success it stores the short date of Constant.GetNetDateTime in the
        // saveSendCoupon preference.
        UILoadingPanel.Init.Show();
        string bytes = System.Convert.ToBase64String(pic);
        byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(bytes);
        string url = "http://server.example/GenerateYouReds.aspx?" + "uniondId=" + uniondId + "&redCount=" + redCount + "&youName=" + Uri.EscapeDataString(youName) + "&giveType=" + giveType + "&remark=" + Uri.EscapeDataString(remark) + "&positionX=" + postionX + "&positionY=" + positionY + "&name=" + Uri.EscapeDataString(name) + "&city=" + Uri.EscapeDataString(GameObject.FindObjectOfType<StartUp>().GetAddress());
        Debug.Log("url:" + url);
        WWW www = new WWW(url, requestBytes);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            if (jsonData["success"].ToString().Equals("True"))
            {
                // Convert.ToDateTime parses the value returned by GetNetDateTime, and
                // ToShortDateString formats it with the current culture.
                PlayerPrefs.SetString(Constant.saveSendCoupon, Convert.ToDateTime(Constant.GetNetDateTime()).ToShortDateString());
                TipsManager.Instance().OnShowTips("发布成功", 3f, -300F);
                TDManager.instance.MerchantSendCoupon(redCount);
                GameObject.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
            }
            else
            {
                TipsManager.Instance().OnShowTips("发布失败", 3f, -300f);
            }
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
        UILoadingPanel.Init.Hide();
    }

    public static IEnumerator SendUserMoneyRedPacket(string uniondId, string redCount,
                                                string money, string giveType, string remark, string positionX, string positionY, string city, string userName, byte[] pic)
    {
        UILoadingPanel.Init.Show();
        // The image goes in the raw body as Base64 text; the other fields go in the query string,
        // with remark, city and name escaped.
        string bytes = System.Convert.ToBase64String(pic);
        byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(bytes);
        string url = "http://server.example/userred.aspx?" + "uniondId=" + uniondId + "&redCount=" + redCount + "&money=" + money + "&giveType=" + giveType
            + "&remark=" + Uri.EscapeDataString(remark) + "&positionX=" + positionX + "&positionY=" + positionY + "&city=" + Uri.EscapeDataString(city) + "&name=" + Uri.EscapeDataString(userName);
        Debug.Log("url:" + url);
        WWW www = new WWW(url, requestBytes);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            if (jsonData["success"].ToString().Equals("True"))
            {
                // money and redCount arrive as strings and are parsed with int.Parse only here, so
                // a value like "5.5" throws FormatException after the server has already accepted
                // the red packet.
                TDManager.instance.UserSendMoney(int.Parse(money), int.Parse(redCount));
                // The extra record is made only when the stored weixinOpenID equals
                // Constant.userSendRedPacketOpenID.
                if (PlayerPrefs.GetString(Constant.weixinOpenID).ToString().Equals(Constant.userSendRedPacketOpenID))
                {
                    TDManager.instance.RecordUserSendMoney(int.Parse(money), int.Parse(redCount));
                }
                TipsManager.Instance().OnShowTips("发布成功", 3f, -300f);
                GameObject.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
            }
            else
            {
                TipsManager.Instance().OnShowTips("发布失败", 3f, -300f);
            }
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
        UILoadingPanel.Init.Hide();
    }
    /// <summary>
    /// 获取用户交易详细记录
    /// </summary>
    /// <param name="userID"></param>
    /// <returns></returns>
    public static IEnumerator GetUserTradeDetail(string userID)
    {
        // The finish flag is cleared before the request and set to true at the end on every path
        // that does not throw. It marks that the request has finished, not that it succeeded.
        Constant.isDetailsFinish = false;
        UILoadingPanel.Init.Show();
        string url = "http://server.example:8081/appmanage/GetUserTradeDetail";
        WWWForm form = new WWWForm();
        form.AddField("userId", userID);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            if (jsonData["success"].ToString().Equals("True"))
            {
                // The list is cleared only on success; on failure the previous contents stay.
                Constant._DetailsList.Clear();
                for (int i = 0; i < jsonData["Data"].Count; i++)
                {
                    DetailsList detailList = new DetailsList();
                    detailList.payType = jsonData["Data"][i]["PayType"].ToString();
                    detailList.money = jsonData["Data"][i]["Amount"].ToString();
                    // CreateTime is stored raw here, unlike the stripped form used in
                    // GetMerchantRedPacketList.
                    detailList.time = jsonData["Data"][i]["CreateTime"].ToString();
                    Constant._DetailsList.Add(detailList);
                }
            }
            else
            {
                TipsManager.Instance().OnShowTips("没有交易数据", 3f, -300f);
            }
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
        Constant.isDetailsFinish = true;
        UILoadingPanel.Init.Hide();
    }
    /// <summary>
    /// 获取用户信息 目前主要是用来获取用户设置的搜索范围距离
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    public static IEnumerator GetUserInfo(string userId)
    {
        // Loads the search distance into Constant.merchantDis and clamps it to the range 1000 to
        // 50000. Every completed outcome, whether success, failure flag or transport error, then
        // requests UserProps for the stored weixinOpenID and refreshes the current city's
        // merchants, so the startup chain continues either way.
        UILoadingPanel.Init.Show();
        Debug.Log("发送数据GetUserInfo");
        string url = "http://server.example:8081/appmanage/GetUserInfo";
        WWWForm form = new WWWForm();
        form.AddField("userId", userId);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            if (jsonData["success"].ToString().Equals("True"))
            {
                // Distance is parsed with int.Parse. For example, 500 becomes 1000, 80000 becomes
                // 50000, and 3000 is kept.
                Constant.merchantDis = int.Parse(jsonData["Data"]["Distance"].ToString());
                if(Constant.merchantDis<1000)
                {
                    Constant.merchantDis = 1000;
                }else if(Constant.merchantDis>50000)
                {
                    Constant.merchantDis = 50000;
                }
                SendManager.SendServerData(DefineServerAction.UserProps, PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
                // The loading panel is hidden before the merchant refresh starts and hidden again
                // at the end of the method.
                UILoadingPanel.Init.Hide();
                GameObject.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
            }
            else
            {
                SendManager.SendServerData(DefineServerAction.UserProps, PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
                UILoadingPanel.Init.Hide();
                GameObject.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
            }
        }
        else
        {
            Debug.Log("返回数据错误:" + www.error);
            // On a transport error the current merchantDis is clamped to the same range without
            // any server value.
            if (Constant.merchantDis < 1000)
            {
                Constant.merchantDis = 1000;
            }
            else if (Constant.merchantDis > 50000)
            {
                Constant.merchantDis = 50000;
            }
            SendManager.SendServerData(DefineServerAction.UserProps, PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
            GameObject.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
        }
        UILoadingPanel.Init.Hide();
    }
}
