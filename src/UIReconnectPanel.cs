/*
 * Offers a retry after a failed request: the confirm button restarts the SendManager coroutine
 * that the static sendMsg names, then pops this panel off the UIManager stack.
 */
using UnityEngine;
using DG.Tweening;

public class UIReconnectPanel : BasePanel {

    /// <summary>
    /// Set by callers before the panel opens. Only "login" and "getuserinfo" trigger a resend; any
    /// other value just closes the panel. OnExit clears it to empty.
    /// </summary>
    public static string sendMsg;

    void Start() {
        UIEventListener.Get(transform.Find("sureBtn").gameObject).onClick = OnClickBtn;
    }

    void OnClickBtn(GameObject go) {
        if(sendMsg.Equals("login")) {
            StartCoroutine(SendManager.NewLogin(PlayerPrefs.GetString(Constant.weixinOpenID),PlayerPrefs.GetString(Constant.nickName)));
        }  else if(sendMsg.Equals("getuserinfo")) {
            StartCoroutine(SendManager.GetUserInfo(PlayerPrefs.GetString(Constant.weixinOpenID)));
        }
        
        UIManager.Instance.PopPanel ();
    }

    public override void OnEnter() {
        Debug.Log(gameObject.name + " OnEnter");
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
    }

    public override void OnPause() {
        Debug.Log(gameObject.name + " OnPause");
    }

    public override void OnResume() {
        Debug.Log(gameObject.name + " OnResume");
    }

    public override void OnExit() {
        Debug.Log(gameObject.name + " OnExit");
        // Hidden by zero scale rather than by deactivating; OnEnter restores scale one before the
        // punch animation.
        transform.localScale = Vector3.zero;
        sendMsg = string.Empty;

    }
}
