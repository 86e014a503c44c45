/*
 * Login screen panel. Start wires the WeChat and protocol buttons to OnClickBtn, which dispatches
 * on the clicked object's name. The phone path requests an SMS code with encrypted fields and
 * keeps the number and the returned code in fields; OnSubmitSMSCode later compares the user's
 * entries with them locally and saves the number to PlayerPrefs on a match. Update runs a
 * 60-second countdown on the get-code button while isTimer is set. The WeChat path hands off to
 * SharedManager only when the client is installed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
using DG.Tweening;

public class UILoginPanel : BasePanel
{
    UIInput telphone;
    UIInput telcode;
    UISprite getCodeBtn;
    UISprite loginBtn;
    GameObject weixinBtn;
    UISprite youkeBtn;
    UILabel timerLabel;

    private float timer;
    private bool isTimer;

    private string str_SmsCode;
    private string str_Telphone;

    private GameObject Protocal;

    cn.sharesdk.unity3d.ShareSDK _share;

    // Use this for initialization
    void Start()
    {
        weixinBtn = transform.Find("weixinBtn").gameObject;
        Protocal = transform.Find("Protocal").gameObject;
        UIEventListener.Get(weixinBtn).onClick = OnClickBtn;
        UIEventListener.Get(Protocal).onClick = OnClickBtn;

        _share = FindObjectOfType<cn.sharesdk.unity3d.ShareSDK>();
    }

    void OnClickBtn(GameObject go)
    {
        // Cases match GameObject names, so a button renamed in the prefab no longer reaches its
        // handler.
        switch (go.name)
        {
            case "getCodeBtn":
                if (Util.IsMobilePhone(telphone.value))
                {
                    // The number is kept for the later match, and the button's collider stays off
                    // until ReSetGetCodeBtn turns it back on.
                    isTimer = true;
                    str_Telphone = telphone.value;
                    getCodeBtn.GetComponent<BoxCollider>().enabled = false;
                    StartCoroutine(GetSMSCode(str_Telphone));
                }
                else
                {
                    TipsManager.Instance().OnShowTips("请输入正确的手机号", 3f, -300f);
                    Debug.Log("请输入正确的手机号");
                }
                break;
            case "loginBtn":
                OnSubmitSMSCode(telphone.value, telcode.value);
                break;
            case "weixinBtn":
                if (_share.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat))
                {
                    FindObjectOfType<SharedManager>().OnAuthClick();
                }
                else
                {
                    TipsManager.Instance().OnShowTips("未安装微信客户端", 3f, -300f);
                }
                break;
            case "youkeBtn":
                break;
            case "Protocal":
                loadProtocal();
                break;
            default:
                break;
        }
    }

    void loadProtocal()
    {
        GameObject _panel = Instantiate(Resources.Load<GameObject>("UIPanel/UIProtocalPanel")) as GameObject;
        _panel.transform.SetParent(transform);
        _panel.transform.localPosition = Vector3.zero;
        _panel.transform.localScale = Vector3.one;
        _panel.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f);
        // Find with a plain name searches direct children, so the close button's parent is the
        // protocol panel that OnCloseProtocal destroys.
        UIEventListener.Get(_panel.transform.Find("closeBtn").gameObject).onClick = OnCloseProtocal;
    }

    void OnCloseProtocal(GameObject go)
    {
        Destroy(go.transform.parent.gameObject);
    }
    void Update()
    {
        if (isTimer)
        {
            timer += Time.deltaTime;
            // Shows whole seconds left, e.g. timer 12.7 gives "48秒"; once timer passes 60 the
            // button is reset.
            timerLabel.text = (60 - (int)timer).ToString() + "秒";
            if (timer > 60)
            {
                ReSetGetCodeBtn();
            }
        }
    }

    void ReSetGetCodeBtn()
    {
        isTimer = false;
        timer = 0;
        timerLabel.text = "获取验证码";
        getCodeBtn.GetComponent<BoxCollider>().enabled = true;
    }

    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        gameObject.SetActive(true);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f);
    }

    public override void OnPause()
    {
        Debug.Log(gameObject.name + " OnPause");
        gameObject.SetActive(false);
    }

    public override void OnResume()
    {
        Debug.Log(gameObject.name + " OnResume");
        gameObject.SetActive(true);
    }

    public override void OnExit()
    {
        Debug.Log(gameObject.name + " OnExit");
        gameObject.SetActive(false);
    }

    public IEnumerator GetSMSCode(string telephone)
    {
        // Each field is DES-encrypted through Hash; sign is the MD5 of the plain
        // "action=sendcode&phone=<number>" string, then encrypted as well.
        string action = Hash.EncryptDES("sendcode");
        string phone = Hash.EncryptDES(telephone);
        string sign =
            Hash.EncryptDES(Hash.GetMd5Hash(string.Format("action={0}&phone={1}", "sendcode", telephone)));
        string[] paramAes = new string[] { "action=" + action, "phone=" + phone, "sign=" + sign };
        string url = "http://203.0.113.10:8081/Index.aspx";
        WWWForm form = new WWWForm();
        form.AddField("action", action);
        form.AddField("phone", phone);
        form.AddField("sign", sign);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData json = JsonMapper.ToObject(www.text);
            string str_id = json["id"].ToString();
            string str_msg = json["msg"].ToString();

            // The returned code is stored only when the key is present and non-null; otherwise the
            // message is shown as a tip.
            if (json.ContainsKey("code") && json["code"] != null)
            {
                str_SmsCode = json["code"].ToString();
            }
            else
            {
                Debug.Log("smsError:" + str_msg);
                TipsManager.Instance().OnShowTips(str_msg, 3f, -300f);
            }

            // Id "100" counts as sent, except that the flow-control message becomes a too-frequent
            // tip; any other id shows the server message.
            switch (str_id)
            {
                case "100":
                    if (str_msg.Equals("触发业务流控"))
                    {
                        TipsManager.Instance().OnShowTips("你获取验证码太频繁，请稍后再试", 3f, -300f);
                        Debug.Log("smsError:你获取验证码太频繁，请稍后再试");
                    }
                    else
                    {
                        TipsManager.Instance().OnShowTips("短信发送成功，请注意查收", 3f, -300f);
                        Debug.Log("smsSendSuccess");
                    }
                    break;
                default:
                    TipsManager.Instance().OnShowTips(str_msg, 3f, -300f);
                    Debug.Log("smsError:" + str_msg);
                    break;
            }
        }
        else
        {
            Debug.Log("sms error:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3f, -300f);
        }
    }

    public void OnSubmitSMSCode(string telphone, string code)
    {
        // Empty inputs stop before any comparison with the stored values.
        if (telphone.Equals(string.Empty))
        {
            TipsManager.Instance().OnShowTips("手机号码不能为空", 3f, -300f);
            return;
        }
        if (code.Equals(string.Empty))
        {
            TipsManager.Instance().OnShowTips("验证码不能为空", 3f, -300f);
            return;
        }
        //输入的手机号码和服务器发送短信的不一致
        if (!telphone.Equals(str_Telphone))
        {
            Debug.Log("submitSMSCode:手机号码与上一次输入错误");
            TipsManager.Instance().OnShowTips("手机号码不匹配", 3f, -300f);
        }
        else if (!code.Equals(str_SmsCode))
        {
            Debug.Log("submitSMSCode:验证码错误");
            TipsManager.Instance().OnShowTips("验证码错误", 3f, -300f);
        }
        else
        {
            // Reached only when both the number and the code match what GetSMSCode stored; the
            // inputs are cleared, the countdown reset and the number saved.
            Debug.Log("submitSMSCode:恭喜验证成功");
            this.telphone.value = string.Empty;
            telcode.value = string.Empty;
            ReSetGetCodeBtn();
            TipsManager.Instance().OnShowTips("登录成功", 3f, -300f);
            PlayerPrefs.SetString(Constant.TelPhone, str_Telphone);
        }
    }
}
