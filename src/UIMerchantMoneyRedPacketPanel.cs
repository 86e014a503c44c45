/*
 * Collects the form for a merchant cash red packet and starts payment and upload. Start caches the
 * input labels, the picture and the location selector. sendRedPay checks the form, reads the
 * current coordinate from StartUp and starts SendManager.AppPay. sendRedPacket compresses the
 * chosen picture and sends the packet using the values sendRedPay stored. ShowPic is called from
 * outside with a file path; it loads the picture and records that path. OnExit resets the form and
 * the shared selection values in Constant.
 */
using UnityEngine;
using System.Collections;
using SanNiuSignal;
using DG.Tweening;

public class UIMerchantMoneyRedPacketPanel : BasePanel {

	private GameObject closeBtn;
	private GameObject sendBtn;
	private UILabel redpacketCount;
	private UILabel redpacketMoneyCount;
	private UILabel sendObject;
	private UILabel oneLie;
	private UILabel twoLie;
	private UILabel leaveMessage;
	private bool isRandom;
	private UITexture picTexture;
	private string giveType=string.Empty;
	private byte[] picBytes;
	private string picFilePath;
	private GameObject selectBtn;
	private UILabel selectAddress;
	public string Latitude{get;private set;}
	public string Longitude{get;private set;}
	private UnityEngine.Texture2D picTemp ;
	// Use this for initialization
	void Start () {
		closeBtn = transform.Find ("closeBtn").gameObject;
		sendBtn = transform.Find ("sendBtn").gameObject;
		redpacketCount = transform.Find ("redPacketCount/Label").GetComponent<UILabel> ();
		redpacketMoneyCount = transform.Find ("redPacketMoney/Label").GetComponent<UILabel> ();
		sendObject = transform.Find ("sendObject/Label").GetComponent<UILabel> ();
		oneLie = transform.Find ("oneLie/Label").GetComponent<UILabel> ();
		twoLie = transform.Find ("twoLie/Label").GetComponent<UILabel> ();
		leaveMessage = transform.Find ("leaveMessage/Label").GetComponent<UILabel> ();
		picTexture = transform.Find ("pic").GetComponent<UITexture> ();
		selectBtn = transform.Find ("selectBtn").gameObject;
		selectAddress = selectBtn.transform.Find ("Label").GetComponent<UILabel>();
		UIEventListener.Get (selectBtn).onClick=OnClickBtn;
		UIEventListener.Get (closeBtn).onClick = OnClickBtn;
		UIEventListener.Get (sendBtn).onClick = OnClickBtn;
		UIEventListener.Get (picTexture.gameObject).onClick = OnClickBtn;
	}


	/// <summary>
	/// Lets other code write the chosen drop-off address into the selector label.
	/// </summary>
	public void SetSelectAddress(string address){
		selectAddress.text = address;
	}

	private void OnClickBtn(GameObject go){
		switch (go.name) {
		case "closeBtn":UIManager.Instance.PopPanel ();
			break;
		case "sendBtn":StartCoroutine (sendRedPay ());
			break;
		case "selectBtn":
			Object.FindObjectOfType<StartUp> ().OnOpenAMap (1);
			break;
			case "pic":UIManager.Instance.PushPanel (UIPanelType.UIOpenPhotoPanel);
				// The photo panel reads this static value only when one of its buttons is clicked,
				// so setting it after the push still takes effect.
				UIOpenPhotoPanel.picType = "3";
				break;
		}
	}

	private IEnumerator sendRedPay(){

		// Maps the audience text to a code: 全部 to 0, 男生 to 1 and 女生 to 2. Any other text leaves
		// giveType as it was.
		if (sendObject.text.Equals ("全部")) {
			giveType = "0";
		} else if (sendObject.text.Equals ("男生")) {
			giveType = "1";
		} else if (sendObject.text.Equals ("女生")) {
			giveType = "2";
		}

		// The checks run in order. The first failure shows a three-second tip and ends the
		// coroutine without sending anything.
		if (picTexture.mainTexture == null) {
			TipsManager.Instance ().OnShowTips ("必须选择一张图片", 3f, -300);
			yield break;
		}

		if (redpacketCount.text.Length == 0) {
			TipsManager.Instance ().OnShowTips ("红包数量不能为空", 3f, -300);
			yield break;
		}
		// int.Parse throws on non-numeric text, which ends the coroutine without a tip. Accepted
		// counts run from 1 to 50.
		if (int.Parse(redpacketCount.text) > 50) {
			TipsManager.Instance ().OnShowTips ("红包数量不能大于50个", 3f, -300);
			yield break;
		}
        if (int.Parse(redpacketCount.text) < 1)
        {
            TipsManager.Instance().OnShowTips("红包数量不能小于1个", 3f, -300);
            yield break;
        }

		if (redpacketMoneyCount.text.Length == 0) {
			TipsManager.Instance ().OnShowTips ("红包金额不能为空", 3f, -300);
			yield break;
		}
		// The amount must parse as a whole number of at least 2.
		if (int.Parse(redpacketMoneyCount.text) < 2) {
			TipsManager.Instance ().OnShowTips ("红包金额不能低于2元", 3f, -300);
			yield break;
		}

		if (leaveMessage.GetComponent<UIInput> ().value.Length < 1) {
			TipsManager.Instance ().OnShowTips ("请填写红包描述", 3f, -300);
			yield break;
		}
		// The coordinate is expected as latitude,longitude: for example, 30.5,114.3 gives Latitude
		// 30.5 and Longitude 114.3.
		string coordinate = Object.FindObjectOfType<StartUp> ().GetCoordinate ();
		if (!string.IsNullOrEmpty (coordinate)) {
			Latitude = coordinate.Split (',') [0];
			Longitude = coordinate.Split (',') [1];
		} else {
			TipsManager.Instance ().OnShowTips ("获取当前坐标失败,请授权定位", 3f, -300);
			yield break;
		}
		// Only the payment is started here; sendRedPacket sends the packet itself.
		StartCoroutine (SendManager.AppPay (DefineServerAction.redPay, redpacketMoneyCount.text, string.Empty));
	
	}

	/// <summary>
	/// Relies on picFilePath from ShowPic and on giveType, Latitude and Longitude from a successful
	/// sendRedPay, so both must have run first. The literal true and the first approved merchant's
	/// name go with every packet.
	/// </summary>
	public void sendRedPacket(){
		byte[] pictureBytes = null;

		pictureBytes = Constant.compressionPic (picFilePath);
		StartCoroutine (SendManager.SendMerchantMoneyRedPacket(PlayerPrefs.GetString(Constant.weixinOpenID),int.Parse(redpacketCount.text),true,int.Parse(redpacketMoneyCount.text),giveType,oneLie.text,twoLie.text,leaveMessage.text,Latitude,Longitude,pictureBytes,Constant._reviewPassMerchantList[0].merchantName));

	}

	// Update is called once per frame
	void Update () {
	
	}

	public override void OnEnter()
	{
		UnityEngine.Debug.Log(this.gameObject.name+" OnEnter");
		this.gameObject.SetActive(true);
		transform.DOPunchScale (Vector3.one*0.1f,0.5f,10,1);
	}

	public override void OnPause()
	{
		UnityEngine.Debug.Log(this.gameObject.name+" OnPause");
	}

	public override void OnResume()
	{
		UnityEngine.Debug.Log(this.gameObject.name+" OnResume");
	}

	public override void OnExit()
	{
		UnityEngine.Debug.Log(this.gameObject.name+" OnExit");
		this.gameObject.SetActive(false);
		CleanData ();
	}

	/// <summary>
	/// Restores the placeholders and re-enables the picture's collider and hint label so a new
	/// picture can be picked. It also clears Constant.selectCoordinate and
	/// Constant.selectCoordinateAddress, which are shared with other code.
	/// </summary>
	private void CleanData(){
		redpacketCount.GetComponent<UIInput> ().value = string.Empty;
		redpacketMoneyCount.GetComponent<UIInput> ().value = string.Empty;
		leaveMessage.text = "你想对大家说...";
		leaveMessage.GetComponent<UIInput> ().value = string.Empty;
		picTexture.mainTexture = null;
		Constant.selectCoordinate = string.Empty;
		selectAddress.text = "请选择投放地点";
		Constant.selectCoordinateAddress = string.Empty;
		picTexture.GetComponent<BoxCollider> ().enabled = true;
		picTexture.transform.Find ("Label").gameObject.SetActive (true);
	}

	public IEnumerator ShowPic(string filePath){
		picFilePath = filePath;
		WWW www = new WWW("file://" + filePath);

		yield return www;

		if (www.error != null)
		{
			Debug.LogError("加载本地贴图出错：" + filePath + "------" + www.error);
		}
		else
		{
			picTexture.mainTexture=www.texture;
			picTexture.transform.Find ("Label").gameObject.SetActive (false);
			picTexture.GetComponent<BoxCollider> ().enabled = false;
		}
	}
}
