/*
 * Wraps the ShareSDK component on the same GameObject to drive WeChat login, sharing and
 * friend-list requests, and routes each asynchronous result to a handler registered in Start.
 * Login is a two-step chain: a successful Authorize triggers GetUserInfo, and that callback stores
 * the profile in PlayerPrefs and starts the server login coroutine. A successful share either
 * records one extra prop on the server or reports an analytics event, depending on
 * Constant.JudgmentDate(). Start must run before any public method, because the shareSdk reference
 * is only assigned there.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;
using System.Text;
using LitJson;

public class SharedManager : MonoBehaviour {
    /// <summary>
    /// Null until Start runs, so OnShareClick, OnAuthClick and OnGetFriend must not be called
    /// earlier.
    /// </summary>
    ShareSDK shareSdk;
    /// <summary>
    /// Scratch text shared by the auth and user-info handlers, used only to build their log lines.
    /// </summary>
    string message;
    int next;
    /// <summary>
    /// 在脚本中实例化ShareSDK实例
    /// </summary>
    void Start () {
        // The ShareSDK component is taken from the same GameObject, so both components must sit on
        // one object.
        shareSdk = GetComponent<ShareSDK>();

        // Three handlers are added with += while the friends handler below is assigned with =,
        // which replaces any handler attached to getFriendsHandler before.
        shareSdk.shareHandler += ShareResultHandler;
        shareSdk.authHandler += AuthResultHandler;
        shareSdk.showUserHandler += GetUserInfoResultHandler;
        shareSdk.getFriendsHandler = OnGetFriendsResultHandler;
    }

    /// <summary>
    /// 经典的分享编写代码，无图可以使用默认全部使用网络LOGO
    /// </summary>
    /// <param name="strTitle"></param>
    public void OnShareClick(string strTitle = "")
    {
        ShareContent content = new ShareContent();
        content.SetImageUrl("http://img1.ph.126.net/d6BJnomTV4JopxHSrCRmaQ==/6632350895771995051.png");
        // An empty title falls back to the built-in promotional title; any other string is used as
        // given.
        if (strTitle.Equals(string.Empty))
        {
            content.SetTitle("“红动全城”发大批现金红包，抢到就可以领，无条件没限制！");
        }
        else
        {
            content.SetTitle(strTitle);
        }
        content.SetUrl("http://share.example/ShareUser.aspx?FromId=oSampleUserId0002");
        content.SetShareType(4);
          // On Android a null platform list shows the SDK's full platform menu; on other platforms
          // the menu is limited to WeChat chat and WeChat Moments.
          if (Application.platform == RuntimePlatform.Android)
        {
            shareSdk.ShowPlatformList(null, content, 100, 100);
        }
        else
        {
            PlatformType[] platform; //设置分享平台
            platform = new PlatformType[] { PlatformType.WeChat, PlatformType.WeChatMoments };
            shareSdk.ShowPlatformList(platform, content, 100, 100); 
        }
    }

    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("share successfully - share result :");
            print(MiniJSON.jsonEncode(result));
            // When JudgmentDate() is true, a successful share grants one prop: +1 is recorded on
            // the server under the stored WeChat ID. Otherwise only an analytics share event is
            // sent and a plain success tip is shown.
            if (Constant.JudgmentDate())
            {
                SendManager.SendServerData(DefineServerAction.RecordUserProp, PlayerPrefs.GetString(Constant.weixinOpenID), "1", "");
                TipsManager.Instance().OnShowTips("恭喜获得1支箭,继续加油", 3, -300);
            }
            else
            {
                TDManager.instance.Shared();
                TipsManager.Instance().OnShowTips("分享成功", 3, -300);
            }
        }
        else if (state == ResponseState.Fail)
        {
            // The failure log reads the "stack" and "msg" keys, while the auth handlers read
            // "error_code" and "error_msg".
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            TipsManager.Instance().OnShowTips("分享失败", 3, -300);

        }
        else if (state == ResponseState.Cancel)
        {
            // A cancelled share is only logged and shows no tip.
            print("cancel !");
        }
    }

    
    public void OnAuthClick()
    {
        shareSdk.Authorize(PlatformType.WeChat);
    }

    public void OnGetFriend()
    {
            shareSdk.GetFriendList(PlatformType.WeChat, 15, 0);
        
    }
    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {

        if (state == ResponseState.Success)
        {
            // On success the current panel is popped before the user-info request goes out. The
            // profile itself arrives later through GetUserInfoResultHandler.
            message = "authorize success !";
            UIManager.Instance.PopPanel();
            TipsManager.Instance().OnShowTips("登录成功", 3, -300);
            // Continues the login chain; the result comes back through showUserHandler.
            shareSdk.GetUserInfo(type);
        }
        else if (state == ResponseState.Fail)
        {
            message = "fail! error code = " + result["error_code"] + "; " + "error msg = " + result["error_msg"];
        }
        else if (state == ResponseState.Cancel)
        {
            message = "cancel !"; 
        }
        Debug.Log("AuthResultHandler:" + message);
    }

    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {

        if (state == ResponseState.Success)
        {

            if (type == PlatformType.WeChat)
            {
                // The Hashtable is turned back into JSON text so LitJson can parse it into an
                // indexable JsonData.
                message = MiniJSON.jsonEncode(result);

                JsonData json = LitJson.JsonMapper.ToObject(message);
                Debug.Log(json["headimgurl"]);
                PlayerPrefs.SetString(Constant.headImageUrl, (json["headimgurl"]).ToString());
                Debug.Log(json["openid"]);
                // The openid is only logged. The value stored under the weixinOpenID key, and
                // later sent to NewLogin, is the unionid field.
                PlayerPrefs.SetString(Constant.weixinOpenID, (json["unionid"]).ToString());
                string name = (json["nickname"]).ToString();

				// The nickname goes through a UTF-8 round trip, and the result is what gets logged
				// and sent to the server login.
				byte[] bytesName = Encoding.UTF8.GetBytes(name);
				string decodenamationName = Encoding.UTF8.GetString(bytesName);

                PlayerPrefs.SetString(Constant.nickName, (json["nickname"]).ToString());
                Debug.Log("nickname:" + decodenamationName);
				PlayerPrefs.SetString(Constant.giveType, (json["sex"]).ToString());
				// The sex field is kept twice: in PlayerPrefs under giveType and in the static
				// Constant.MerchantGiveType.
				Constant.MerchantGiveType = (json["sex"]).ToString();
				// Starts the server login with the unionid and nickname. Profiles for other
				// platform types are ignored, and success always returns without a log line.
				StartCoroutine(SendManager.NewLogin( (json["unionid"]).ToString(),decodenamationName));
                Debug.Log("AuthResultHandler:" + message);


            }
            return;

        }
        else if (state == ResponseState.Fail)
        {
            message = "fail! error code = " + result["error_code"] + "; " + "error msg = " + result["error_msg"];
            Debug.Log("AuthResultHandler:" + message);
        }
        else if (state == ResponseState.Cancel)
        {
            message = "cancel !";
            Debug.Log("AuthResultHandler:" + message);
        }

    }



/// <summary>
/// Only logs the friend list or the failure; the result is not stored.
/// </summary>
private void OnGetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
{
    if (state == ResponseState.Success)
    {
        print ("get friend list result :");
        print (MiniJSON.jsonEncode(result));
    }
    else if (state == ResponseState.Fail)
    {
        print ("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
    }
    else if (state == ResponseState.Cancel)
    {
        print ("cancel !");
    }
}
}
