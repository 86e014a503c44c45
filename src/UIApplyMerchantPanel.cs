/*
 * Collects a merchant application from NGUI input labels, checks the phone number with an SMS
 * code, and uploads the fields with a compressed photo of the business licence. Start caches child
 * objects and sends the clicks of four controls to one handler, which switches on the clicked
 * GameObject's name. Sending a code locks the button and starts a 60-second countdown that Update
 * drives. Meanwhile GetSMSCode posts encrypted fields and stores the returned code in str_SmsCode,
 * which submit compares with the typed code. ShowPic records the path that submit later
 * compresses, and OnEnter and OnExit show and hide the panel, with OnExit wiping the entered data.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class UIApplyMerchantPanel : BasePanel
{
    private UILabel merchantCityLabel;
    private UILabel merchantNameLabel;
    private UILabel merchantAddressLabel;
    private UILabel merchantContactsLabel;
    private UILabel merchantTelphoneLabel;
    private UILabel telphoneCode;
    private GameObject sendCodeBtn;
    private UITexture merchantPic;
    private GameObject closeBtn;
    private GameObject selectPicBtn;
    private GameObject submitBtn;

    private GameObject reviewing;
    private GameObject applyMerchant;

    /// <summary>
    /// Turns on the countdown in Update. sendCode sets it and ReSetGetCodeBtn clears it.
    /// </summary>
    private bool isTimer = false;
    private float timer = 0f;
    private UILabel sendCodeLabel;
    /// <summary>
    /// Holds the code returned by GetSMSCode. It stays null until a response carries a code field.
    /// </summary>
    private string str_SmsCode;
    /// <summary>
    /// ShowPic sets this path and submit compresses the file it points to.
    /// </summary>
    private string picFilePath;
    private Texture2D picTemp;

    // Use this for initialization
    void Start()
    {
        // These lookups follow fixed hierarchy paths. If a child is renamed, Find returns null and
        // the following member access throws.
        reviewing = transform.Find("reviewing").gameObject;
        applyMerchant = transform.Find("applyMerchant").gameObject;

        merchantCityLabel = applyMerchant.transform.Find("merchantCity/Label").GetComponent<UILabel>();
        merchantNameLabel = applyMerchant.transform.Find("merchantName/bg/Label").GetComponent<UILabel>();
        merchantAddressLabel = applyMerchant.transform.Find("merchantAddress/bg/Label").GetComponent<UILabel>();
        merchantContactsLabel = applyMerchant.transform.Find("merchantContacts/bg/Label").GetComponent<UILabel>();
        merchantTelphoneLabel = applyMerchant.transform.Find("merchantTelphone/bg/Label").GetComponent<UILabel>();
        selectPicBtn = applyMerchant.transform.Find("selectPicBtn").gameObject;
        merchantPic = applyMerchant.transform.Find("merchantPic").GetComponent<UITexture>();
        closeBtn = transform.Find("Anchor_topleft/closeBtn").gameObject;
        submitBtn = applyMerchant.transform.Find("submitBtn").gameObject;
        telphoneCode = applyMerchant.transform.Find("telphoneCode/bg/Label").GetComponent<UILabel>();
        sendCodeBtn = applyMerchant.transform.Find("sendCodeBtn").gameObject;
        sendCodeLabel = sendCodeBtn.transform.Find("Label").GetComponent<UILabel>();

        // The city is read from StartUp only once, when Start runs. submit refuses an empty city.
        merchantCityLabel.text = UnityEngine.Object.FindObjectOfType<StartUp>().GetAddress();//设置商户城市信息（通过服务端获取城市信息）

        // All four controls share OnClickBtn, which dispatches on GameObject.name, so the object
        // names must match its case labels.
        UIEventListener.Get(sendCodeBtn).onClick = OnClickBtn;
        // Clicking the picture area opens the photo chooser. ShowPic disables this collider after
        // a load succeeds, and CleanData enables it again.
        UIEventListener.Get(merchantPic.gameObject).onClick = OnClickBtn;
        UIEventListener.Get(closeBtn).onClick = OnClickBtn;
        UIEventListener.Get(submitBtn).onClick = OnClickBtn;

    }

    private void OnClickBtn(GameObject go)
    {
        Debug.Log("onclickBtn:" + go.name);
        switch (go.name)
        {
            case "closeBtn":
                Debug.Log("CloseBtn");
                // This handler does not deactivate the panel itself. It only calls
                // StartUp.GetCurrentCityMerchant.
                UnityEngine.Object.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
                break;
            case "merchantPic": //拍照或者从相册选取图片
                UIManager.Instance.PushPanel(UIPanelType.UIOpenPhotoPanel);
                UIOpenPhotoPanel.picType = "2";
                break;
            case "submitBtn": //提交保存数据
                // Runs as a coroutine so it can wait a frame and later start the upload coroutine.
                StartCoroutine(submit());
                break;
            case "sendCodeBtn":
                sendCode();
                break;
        }
    }

    /// <summary>
    /// Only a number accepted by Util.IsMobilePhone starts a request. The button is locked and the
    /// countdown begins before the server answers, so even a failed request keeps the button
    /// disabled until Update releases it after 60 seconds.
    /// </summary>
    private void sendCode()
    {
        if (Util.IsMobilePhone(merchantTelphoneLabel.text))//如果是手机号,且不为空
        {
            isTimer = true;
            sendCodeBtn.GetComponent<BoxCollider>().enabled = false; //将发送验证码的按钮设置为不可用
            StartCoroutine(GetSMSCode(merchantTelphoneLabel.text));
        }
        else
        {
            TipsManager.Instance().OnShowTips("请输入正确的手机号", 3, -300);
            Debug.Log("请输入正确的手机号");
        }

    }

    /******提交商户信息*******/
    IEnumerator submit()
    {
        Debug.Log("submitBtn");
        // Waits one frame before validating.
        yield return 0;
        // The checks run in a fixed order and stop at the first failure, showing one tip: picture,
        // coordinates, city, name, address, phone, code, then whether the code matches.
        if (merchantPic.mainTexture == null)
        {
            TipsManager.Instance().OnShowTips("请上传营业执照", 3, -300);//可以是不同类型的图片
            yield break;
        }
        //获取商户的经纬度信息(获取商户的经纬度还是用户的经纬度)
        string coord = FindObjectOfType<StartUp>().GetCoordinate();
        string Latitude = string.Empty;
        string Longitude = string.Empty;
        if (!string.IsNullOrEmpty(coord))
        {
            // The coordinate must contain a comma. For example, "30.5,120.2" gives Latitude "30.5"
            // and Longitude "120.2".
            Latitude = coord.Split(',')[0];
            Longitude = coord.Split(',')[1];
        }
        else
        {
            TipsManager.Instance().OnShowTips("获取当前坐标失败,请授权定位", 3, -300);
            yield break;
        }
        //判断当前城市
        if (merchantCityLabel.text.Length == 0 || string.IsNullOrEmpty(merchantCityLabel.text))
        {
            TipsManager.Instance().OnShowTips("获取当前城市失败,请授权定位", 3, -300);
            yield break;
        }
        //判断商户名称
        if (merchantNameLabel.text.Length == 0)
        {
            TipsManager.Instance().OnShowTips("商家名称不能为空", 3, -300);
            yield break;
        }
        //判断商户地址
        if (merchantAddressLabel.text.Length == 0)
        {
            TipsManager.Instance().OnShowTips("商家地址不能为空", 3, -300);
            yield break;
        }
        //判断商户的联系方式
        if (merchantTelphoneLabel.text.Length == 0)
        {
            TipsManager.Instance().OnShowTips("手机号不能为空", 3, -300);
            yield break;
        }
        //判断验证码
        if (telphoneCode.text.Length == 0)
        {
            TipsManager.Instance().OnShowTips("验证码不能为空", 3, -300);
            yield break;
        }
        //判断输入的验证码是否正确
        if (telphoneCode.text.Equals(str_SmsCode))
        {
            //压缩图片
            byte[] fileByte = null;
            // The image is compressed from picFilePath, not from merchantPic's texture.
            fileByte = Constant.compressionPic(picFilePath);
            //显示loading界面
            UILoadingPanel.Init.Show();

            // The upload runs as a separate coroutine that submit does not wait for. The OpenID is
            // read from PlayerPrefs under the key Constant.weixinOpenID.
            StartCoroutine(SendManager.ApplyMerchant(merchantCityLabel.text, merchantNameLabel.text, merchantAddressLabel.text,
            merchantContactsLabel.text, merchantTelphoneLabel.text, PlayerPrefs.GetString(Constant.weixinOpenID),
            Latitude, Longitude, fileByte));
        }
        else
        {
            TipsManager.Instance().OnShowTips("验证码不正确", 3, -300);
            yield break;
        }
    }

    void Update()
    {
        if (isTimer)
        {
            timer += Time.deltaTime;
            // Example: with timer at 12.7 the label reads "48秒". Once timer passes 60,
            // ReSetGetCodeBtn restores the label and the button.
            sendCodeLabel.text = (60 - (int)timer).ToString() + "秒";
            if (timer > 60)
            {
                ReSetGetCodeBtn();
            }
        }
    }

    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter " + " " + Constant.ReviewState);
        gameObject.SetActive(true);

        // ReviewState 0 hides the form behind the reviewing view. ReviewState 2 keeps the form and
        // shows a failure tip. Any other value leaves both children as they were.
        if (Constant.ReviewState == 0)
        {
            Reviewing();
        }

        if (Constant.ReviewState == 2)
        {
            ReviewFail();
        }
    }

    public override void OnPause()
    {
        Debug.Log(gameObject.name + " OnPause");
    }

    public override void OnResume()
    {
        Debug.Log(gameObject.name + " OnResume");
    }

    public override void OnExit()
    {
        Debug.Log(gameObject.name + " OnExit");
        gameObject.SetActive(false);
        // Clears the inputs after hiding, so the form starts empty the next time it opens.
        CleanData();
    }


    /****提交商户到服务端后处于审核阶段*****/
    public void Reviewing()
    {
        // Uses Find rather than the cached fields, so this works even when OnEnter runs before
        // Start has filled them.
        transform.Find("reviewing").gameObject.SetActive(true);
        transform.Find("applyMerchant").gameObject.SetActive(false);
    }

    /***当审核失败的时候***/
    public void ReviewFail()
    {
        TipsManager.Instance().OnShowTips("审核未通过,请重新提交资料", 5, -300);
    }

    /***显示本次保存的图片****/
    public IEnumerator ShowPic(string filePath)
    {
        // The path is stored before loading, so it stays set even if the load fails. submit still
        // requires merchantPic.mainTexture, so a failed load blocks submission.
        picFilePath = filePath;
        //加载本地贴图
        WWW www = new WWW("file://" + filePath);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("加载本地贴图出错：" + filePath + "------" + www.error);
        }
        else
        {
            merchantPic.mainTexture = www.texture;
            merchantPic.transform.Find("Label").gameObject.SetActive(false);
            // After a successful load the picture no longer responds to clicks, so no second
            // picture can be chosen until CleanData runs.
            merchantPic.GetComponent<BoxCollider>().enabled = false; //加载完添加图片，照片墙不响应
        }
    }

    /***通过服务端获取验证码****/
    public IEnumerator GetSMSCode(string telephone)
    {
        //数据加密
        string action = Hash.EncryptDES("sendcode");
        string phone = Hash.EncryptDES(telephone);
        // Each field is encrypted with Hash.EncryptDES. The sign is the MD5 of the plain
        // "action=sendcode&phone=<number>" string, and that hash is encrypted as well.
        string sign = Hash.EncryptDES(Hash.GetMd5Hash(string.Format("action={0}&phone={1}", "sendcode", telephone)));
        string[] paramAes = new string[] { "action=" + action, "phone=" + phone, "sign=" + sign };
        string url = "http://203.0.113.10/index.aspx";
        WWWForm form = new WWWForm();
        form.AddField("action", action);
        form.AddField("phone", phone);
        form.AddField("sign", sign);
        // Passing a WWWForm makes WWW send a POST.
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            string id = jsonData["id"].ToString();
            string msg = jsonData["msg"].ToString();
            // A returned code replaces any earlier one. Without a code, msg is shown here, and the
            // switch below may show a second tip.
            if (jsonData.ContainsKey("code") && jsonData["code"] != null)
            {
                str_SmsCode = jsonData["code"].ToString();
            }
            else
            {
                Debug.Log("smsError:" + msg);
                TipsManager.Instance().OnShowTips(msg, 3, -300);
            }
            switch (id)
            {
                // An id of "100" counts as sent unless msg equals the flow-control text, which
                // shows a try-later tip instead. Any other id shows msg.
                case "100":
                    if (msg.Equals("触发业务流控"))
                    {
                        TipsManager.Instance().OnShowTips("你获取验证码太频繁，请稍后再试", 3, -300);
                        Debug.Log("smsError:你获取验证码太频繁，请稍后再试");
                    }
                    else
                    {
                        TipsManager.Instance().OnShowTips("短信发送成功，请注意查收", 3, -300);
                        Debug.Log("smsSendSuccess");
                    }
                    break;
                default:
                    TipsManager.Instance().OnShowTips(msg, 3, -300);
                    Debug.Log("smsError:" + msg);
                    break;
            }
        }
        else
        {
            Debug.Log("sms error:" + www.error);
            TipsManager.Instance().OnShowTips(www.error, 3, -300);
        }

    }

    /// <summary>
    /// Stops the countdown and unlocks the button. Update calls it when the countdown expires and
    /// CleanData calls it on exit.
    /// </summary>
    private void ReSetGetCodeBtn()
    {
        isTimer = false;
        timer = 0;
        sendCodeLabel.text = "获取验证码";
        sendCodeBtn.GetComponent<BoxCollider>().enabled = true;
    }

    private void CleanData()
    {
        // Clears each field through the UIInput on the label's object, so each of these labels
        // must carry a UIInput.
        merchantNameLabel.GetComponent<UIInput>().value = string.Empty;
        merchantAddressLabel.GetComponent<UIInput>().value = string.Empty;
        merchantContactsLabel.GetComponent<UIInput>().value = string.Empty;
        merchantTelphoneLabel.GetComponent<UIInput>().value = string.Empty;
        telphoneCode.GetComponent<UIInput>().value = string.Empty;

        ReSetGetCodeBtn();

        // Removes the picture and brings back the prompt label and collider so a new picture can
        // be chosen.
        merchantPic.mainTexture = null;
        merchantPic.transform.Find("Label").gameObject.SetActive(true);
        merchantPic.GetComponent<BoxCollider>().enabled = true; //清空图片后，照片墙重新响应
    }
}
