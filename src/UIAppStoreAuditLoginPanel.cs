/*
 * Runs a phone-number login panel. The get-code button checks the number, starts a 60-second
 * countdown and posts a DES-encrypted, signed request; the JSON reply supplies the code to expect.
 * The login button then compares the typed number and code with the stored ones. Every button goes
 * through one click handler that switches on the clicked GameObject's name. A passed check and the
 * guest button both end in TestData, which pops the panel, writes fixed profile values to
 * PlayerPrefs and moves on to the guide or the map.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using DG.Tweening;
using cn.sharesdk.unity3d;

public class UIAppStoreAuditLoginPanel : BasePanel
{

	UIInput telphone;
	UIInput telcode;
	UISprite getCodeBtn;
	UISprite loginBtn;
	GameObject weixinBtn;
	UISprite youkeBtn;

	UILabel timerLabel;
	/// <summary>
	/// Seconds elapsed in the current countdown; it grows only while isTimer is set, and
	/// ReSetGetCodeBtn clears both.
	/// </summary>
	float timer;
	bool isTimer;

	//短信验证码系统返回的verifyCode
	string str_SmsCode;
	/// <summary>
	/// Number that the last code request was sent for; login requires the typed number to equal it.
	/// </summary>
	string str_Telphone;

	GameObject Protocal;

	/// <summary>
	/// Found in Start with FindObjectOfType; used only to check whether the WeChat client is
	/// installed.
	/// </summary>
	private ShareSDK _share;


	public UIAppStoreAuditLoginPanel ()
	{
	}

	// Use this for initialization
	void Start () {
		// Each child name must exist exactly as written, or the chained GetComponent call fails.
		telphone = transform.Find("telphone").GetComponent<UIInput>();
		getCodeBtn = transform.Find("getCodeBtn").GetComponent<UISprite>();
		telcode = transform.Find("telCode").GetComponent<UIInput>();
		loginBtn = transform.Find("loginBtn").GetComponent<UISprite>();
		weixinBtn = transform.Find("weixinBtn").gameObject;
		Protocal = transform.Find("Protocal").gameObject;
		youkeBtn = transform.Find("youkeBtn").GetComponent<UISprite>();

		timerLabel = getCodeBtn.transform.Find("Label").GetComponent<UILabel>();

		// All five buttons share OnClickBtn, which matches on GameObject names, so renaming a
		// child in the prefab silently drops its case.
		UIEventListener.Get(getCodeBtn.gameObject).onClick = OnClickBtn;
		UIEventListener.Get(loginBtn.gameObject).onClick = OnClickBtn;
		UIEventListener.Get(weixinBtn).onClick = OnClickBtn;
		UIEventListener.Get(Protocal).onClick = OnClickBtn;
		UIEventListener.Get(youkeBtn.gameObject).onClick = OnClickBtn;

		_share = FindObjectOfType<ShareSDK>();
		
	}

	void OnClickBtn(GameObject go){
		switch (go.name) {
		case "getCodeBtn":
			if(Util.IsMobilePhone(telphone.value)){
				isTimer = true;
				str_Telphone = telphone.value;
				// Disabling the collider blocks repeat requests until ReSetGetCodeBtn turns it
				// back on; the countdown starts before the reply arrives, so it also runs when the
				// request fails.
				getCodeBtn.GetComponent<BoxCollider>().enabled = false;
				StartCoroutine(GetSMSCode(str_Telphone));
			}else{
				TipsManager.Instance().OnShowTips("请输入正确的手机号",3f,-300);
				Debug.Log("请输入正确的手机号");
			}
			break;
		case "loginBtn":
			OnSubmitSMSCode(telphone.value,telcode.value);
			break;
		case "weixinBtn":
			if(_share.IsClientValid(PlatformType.WeChat)){
				FindObjectOfType<SharedManager>().OnAuthClick();
			}else{
				TipsManager.Instance().OnShowTips("未安装微信客户端",3f,-300);
			}
			break;
		case "youkeBtn":
			TestData();
			break;
		case "Protocal":
			loadProtocal();
			break;
		default:
			break;
		}
	}
	void loadProtocal(){
		GameObject uiProtocalPanel = (GameObject)Instantiate(Resources.Load<GameObject>("UIPanel/UIProtocalPanel"));
		// The popup is parented here; OnCloseProtocal destroys closeBtn's parent, so closeBtn must
		// be a direct child of the popup root.
		uiProtocalPanel.transform.parent = transform;
		uiProtocalPanel.transform.localPosition = Vector3.zero;
		uiProtocalPanel.transform.localScale = new Vector3(1,1,1);
		
		ShortcutExtensions.DOPunchScale(uiProtocalPanel.transform,Vector3.one * 0.1f,0.5f,10,1);
		
		
		UIEventListener.Get(uiProtocalPanel.transform.Find("closeBtn").gameObject).onClick = OnCloseProtocal;
	}
	void OnCloseProtocal(GameObject go){
		Destroy(go.transform.parent.gameObject);
	}

	// Update is called once per frame
	void Update () {
		if(isTimer){
			timer += Time.deltaTime;
			// The label counts down from 60; for example, at timer 12.7 it shows 60 - 12 = 48.
			// Once timer passes 60, the button resets.
			timerLabel.text = (60 - (int)timer) + "秒";
			if(timer > 60){
				ReSetGetCodeBtn();
			}
		}
	}
	void ReSetGetCodeBtn(){
		isTimer = false;
		timer = 0;
		timerLabel.text = "获取验证码";
		getCodeBtn.GetComponent<BoxCollider>().enabled = true;
	}

	public override void OnEnter ()
	{
		Debug.Log(gameObject.name + " OnEnter");
		gameObject.SetActive (true);
		ShortcutExtensions.DOPunchScale(transform,Vector3.one * 0.1f,0.5f,10,1);
	}
	
	public override void OnPause ()
	{
		Debug.Log(gameObject.name + " OnPause");
		gameObject.SetActive (false);

	}
	
	public override void OnResume ()
	{
		Debug.Log(gameObject.name + " OnResume");
		gameObject.SetActive (true);
	}
	
	public override void OnExit ()
	{
		Debug.Log(gameObject.name + " OnExit");
		gameObject.SetActive (false);
	}
	
	public IEnumerator GetSMSCode(string telephone){
		// action and phone are each DES-encrypted; sign is the MD5 of the plain query string,
		// which is then DES-encrypted too.
		string action = Hash.EncryptDES("sendcode");
		string phone = Hash.EncryptDES(telephone);
		string sign = Hash.EncryptDES(Hash.GetMd5Hash(string.Format("action={0}&phone={1}",new string[]{"sendcode",telephone})));
		string[] paramAes = {"action=" + action,"phone=" + phone,"sign=" + sign};

		string url = "http://203.0.113.10/index.aspx";
		WWWForm form = new WWWForm();
		form.AddField("action",action);
		form.AddField("phone",phone);
		form.AddField("sign",sign);
		
		WWW www = new WWW(url,form);
		yield return www;
		if(www.error == null){
			Debug.Log("返回数据:" + www.text);
			JsonData userDataJson = JsonMapper.ToObject(www.text);
			// The reply must carry id and msg; code is optional and, when present, becomes the
			// value OnSubmitSMSCode expects.
			string str_id = userDataJson["id"].ToString();
			string str_msg = userDataJson["msg"].ToString();
			if(userDataJson.ContainsKey("code") && userDataJson["code"] != null){
				str_SmsCode = userDataJson["code"].ToString();
			}else{
				Debug.Log("smsError:"+str_msg);
				TipsManager.Instance().OnShowTips(str_msg,3f,-300);
			}
			// id "100" counts as sent unless msg is the rate-limit text, which gets its own tip;
			// any other id shows msg unchanged.
			switch(str_id){
			case "100":
				if(str_msg.Equals("触发业务流控")){
					TipsManager.Instance().OnShowTips("你获取验证码太频繁，请稍后再试",3f,-300);
					Debug.Log("smsError:你获取验证码太频繁，请稍后再试");
				}else{
					TipsManager.Instance().OnShowTips("短信发送成功，请注意查收",3f,-300);
					Debug.Log("smsSendSuccess");
				}
				break;
			default:
				TipsManager.Instance().OnShowTips(str_msg,3f,-300);
				Debug.Log("smsError:"+str_msg);
				break;
			}
		}else{
			Debug.Log("sms error:" + www.error);
			TipsManager.Instance().OnShowTips(www.error,3f,-300);
		}
	}

	public void OnSubmitSMSCode(string telphone,string code){

		// In audit mode, fixed values replace the expected number and code before any check, so no
		// server reply is needed.
		if(Constant.isAppstoreAudit){
			str_Telphone = "13800000000";
			str_SmsCode = "88888888";
		}
		
		if(telphone.Equals(string.Empty)){
			TipsManager.Instance().OnShowTips("手机号码不能为空",3f,-300);
			return;
		}
		if(code.Equals(string.Empty)){
			TipsManager.Instance().OnShowTips("验证码不能为空",3f,-300);
			return;
		}

		// Checks run in order: empty number, empty code, number differing from the last requested
		// one, then wrong code. Only when all pass does login proceed.
		if(!telphone.Equals(str_Telphone)){
			Debug.Log("submitSMSCode:手机号码与上一次输入错误");
			TipsManager.Instance().OnShowTips("手机号码不匹配",3f,-300);
		}else if(!code.Equals(str_SmsCode)){
			Debug.Log("submitSMSCode:验证码错误");
			TipsManager.Instance().OnShowTips("验证码错误",3f,-300);
		}else{
			Debug.Log("submitSMSCode:恭喜验证成功");

			// Clears both inputs and stops the countdown before handing over to TestData.
			this.telphone.value = string.Empty;
			this.telcode.value = string.Empty;
			ReSetGetCodeBtn();

			TipsManager.Instance().OnShowTips("登录成功",3f,-300);

			TestData();
		}
	}

	/// <summary>
	/// Shared end of the login paths: pops this panel, then stores fixed profile values. On the
	/// guest path, str_Telphone holds whatever was last set, possibly nothing.
	/// </summary>
	void TestData(){
		UIManager.Instance.PopPanel();

		PlayerPrefs.SetString(Constant.TelPhone,str_Telphone);
		PlayerPrefs.SetString(Constant.loginSuccess,"true");
		PlayerPrefs.SetString(Constant.headImageUrl,"http://images.example/avatar/0");
		PlayerPrefs.SetString(Constant.nickName,"测试玩家");
		PlayerPrefs.SetString(Constant.weixinOpenID,"TEST_OPEN_ID");
		PlayerPrefs.SetString(Constant.userID,"888888889");
		Constant.isLocationSuccess = true;
		Constant.isStartServerSuccess = true;
		
		// Goes to the guide panel if one exists in the scene, otherwise opens the map through
		// StartUp.
		UIGuidePanel guide = FindObjectOfType<UIGuidePanel>();
		if(guide != null){
			guide.enterUIMain();
		}else{
			FindObjectOfType<StartUp>().OnOpenAMap(0);
		}
	}

}
