// Stand-ins for EasyAR (the AR camera: opens, closes, and raises TextMessage for a QR text the host
// shows it), ShareSDK with MiniJSON (WeChat installed; authorize, profile from the settings, share
// succeeds) and TalkingData (prints each call). Plain: they let the client's code run.
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace EasyAR
{
    public class EasyARBehaviour : MonoBehaviour
    {
        public void Initialize() { ARBuilder.Instance.ARCameraBehaviours = new List<ARCameraBaseBehaviour>(FindObjectsOfType<ARCameraBaseBehaviour>()); }
    }
    public class ARBuilder
    {
        public static readonly ARBuilder Instance = new ARBuilder();
        public List<ARCameraBaseBehaviour> ARCameraBehaviours = new List<ARCameraBaseBehaviour>();
    }
    public class ARCameraBaseBehaviour : MonoBehaviour
    {
        public event Action<ARCameraBaseBehaviour, string> TextMessage;
        public bool RenderReality { get; set; }
        /// <summary>The camera sees a QR code holding this text.</summary>
        public void See(string text) { TextMessage?.Invoke(this, text); }
    }
    public class ARCameraBehaviour : ARCameraBaseBehaviour { }
    public class RenderCameraBehaviour : MonoBehaviour { }
    public class CameraDeviceBehaviour : MonoBehaviour
    {
        public bool IsOpened { get; private set; }
        /// <summary>
        /// Always reports success and opens no device, unlike EasyAR, which opens the phone's
        /// camera and can fail to.
        /// </summary>
        public bool OpenAndStart() { IsOpened = true; return true; }
        public bool Close() { IsOpened = false; return true; }
    }
}

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { WeChat = 22, WeChatMoments = 23 }
    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public class ShareContent
    {
        readonly Hashtable fields = new Hashtable();
        public void SetTitle(string v) { fields["title"] = v; }
        public void SetImageUrl(string v) { fields["imageUrl"] = v; }
        public void SetUrl(string v) { fields["url"] = v; }
        public void SetShareType(int v) { fields["shareType"] = v; }
        public Hashtable GetShareParamsStr() { return fields; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);
        public EventHandler authHandler, shareHandler, showUserHandler, getFriendsHandler;
        int reqID;
        void Answer(EventHandler h, PlatformType type, Hashtable data)
        {
            int id = ++reqID;
            // Every request is answered with Success, never with Fail or Cancel as ShareSDK can
            // report.
            EngineLoop.Post(() => h?.Invoke(id, ResponseState.Success, type, data));
        }
        /// <summary>
        /// Fixed true here, where ShareSDK checks whether the platform's app is installed on the
        /// device.
        /// </summary>
        public bool IsClientValid(PlatformType type) { return true; }
        public void Authorize(PlatformType type) { Answer(authHandler, type, new Hashtable()); }
        public void GetUserInfo(PlatformType type)
        {
            Stubs.Settings s = Stubs.Settings.Current;
            Answer(showUserHandler, type, new Hashtable { { "openid", s.openid }, { "unionid", s.unionid }, { "nickname", s.nickname }, { "headimgurl", s.headimgurl }, { "sex", s.sex } });
        }
        /// <summary>
        /// The platforms array and the x, y position are ignored and no menu appears, where
        /// ShareSDK shows a menu for the user to pick a platform from.
        /// </summary>
        public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            Hashtable f = content.GetShareParamsStr();
            EngineLoop.Print("ShareSDK share " + f["title"] + " " + f["url"]);
            Answer(shareHandler, PlatformType.WeChat, new Hashtable { { "shared", true } });
        }
        public void GetFriendList(PlatformType type, int count, int page) { Answer(getFriendsHandler, type, new Hashtable { { "users", new ArrayList() } }); }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return JsonMapper.ToJson(json); }
    }
}

/// <summary>Analytics stand-in: prints each call.</summary>
public static class TalkingDataGA
{
    /// <summary>
    /// The app id is ignored and nothing leaves the process, where TalkingData sends each call to
    /// its analytics service.
    /// </summary>
    public static void OnStart(string appId, string channelId) { EngineLoop.Print("TalkingData OnStart " + channelId); }
    public static void OnEvent(string name, Dictionary<string, object> data) { EngineLoop.Print("TalkingData OnEvent " + name + " " + JsonMapper.ToJson(data)); }
}
public class TDGAAccount
{
    public static TDGAAccount SetAccount(string id) { EngineLoop.Print("TalkingData SetAccount " + id); return new TDGAAccount(); }
    public void SetAccountName(string name) { EngineLoop.Print("TalkingData SetAccountName " + name); }
    public void SetAccountType(Enum type) { EngineLoop.Print("TalkingData SetAccountType " + type); }
    public void SetGender(Enum gender) { EngineLoop.Print("TalkingData SetGender " + gender); }
    public void SetGameServer(string server) { EngineLoop.Print("TalkingData SetGameServer " + server); }
}
public static class TDGAItem
{
    public static void OnPurchase(string item, int amount, double price) { EngineLoop.Print("TalkingData OnPurchase " + item + " " + amount + " " + price); }
    public static void OnUse(string item, int amount) { EngineLoop.Print("TalkingData OnUse " + item + " " + amount); }
}
public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double amount, string currency, double virtualAmount, string paymentType)
    {
        EngineLoop.Print("TalkingData OnChargeRequest " + orderId + " " + iapId + " " + amount);
    }
    public static void OnChargeSuccess(string orderId) { EngineLoop.Print("TalkingData OnChargeSuccess " + orderId); }
}
