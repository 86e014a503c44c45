/*
 * A form for a user to publish a cash red packet with a picture, count, amount, target gender and
 * message. SendRedPacket validates the inputs, reads the current coordinate from StartUp and
 * starts an in-app payment. The public sendRedPacket compresses the picture and uploads the
 * packet; it relies on giveType, Latitude and Longitude set by SendRedPacket and on picFilePath
 * set by ShowPic. A merchant sub-panel offers certification, and ShowOrHide switches between it
 * and the form. OnExit clears the inputs and the selected coordinate in Constant.
 */
using UnityEngine;
using System.Collections;
using EasyAR;

public class UIUserMoneyRedPacketPanel : BasePanel {

	private GameObject closeBtn,sendBtn;
	private UITexture picTexture;
	
	//红包数量输入框
	private UILabel redPacketdCountLabel ;
	//红包金额输入框
	private UILabel redPacketMoneyLabel ;
	//性别输入框
	private UILabel sendObjectLabel ;
	//选择图片
	private GameObject selectPicBtn;
	//留言输入框
	private UILabel leaveMessageLabel;
	
	/// <summary>
	/// Filled by SendRedPacket from the comma-separated coordinate string, first field then second,
	/// and kept for the upload in sendRedPacket.
	/// </summary>
	private string Latitude = string.Empty;
	private string Longitude = string.Empty;
	/// <summary>
	/// Target audience code: "0" for all, "1" for male, "2" for female. A label matching none of
	/// these keeps the previous value.
	/// </summary>
	private string giveType = string.Empty;

    private UILabel merchantCertified;

    private GameObject merchantCloseBtn, merchantPanel;
    
    private UILabel selectAddress;

    private GameObject selectBtn;

    private byte[] picBytes;
    /// <summary>
    /// Local path of the chosen picture. ShowPic sets it, and sendRedPacket reads it again for
    /// compression.
    /// </summary>
    private string picFilePath;

    private Texture2D picTemp;

    void Start() {

        merchantPanel = transform.Find("merchantPanel").gameObject;
        merchantCloseBtn = merchantPanel.transform.Find("merchantCloseBtn").gameObject;

		closeBtn = transform.Find ("Anchor_topleft/closeBtn").gameObject;
		sendBtn = transform.Find ("sendBtn").gameObject;
		
		picTexture = transform.Find ("picBtn").GetComponent<UITexture> ();
		redPacketdCountLabel = transform.Find ("redPacketCount/Label").GetComponent<UILabel> ();
		redPacketMoneyLabel = transform.Find ("redPacketMoney/Label").GetComponent<UILabel> ();
		sendObjectLabel = transform.Find ("sendObject/Label").GetComponent<UILabel> ();
		leaveMessageLabel = transform.Find ("leaveMessage/Label").GetComponent<UILabel> ();
        merchantCertified = transform.Find ("merchantCertified").GetComponent<UILabel> ();
        selectBtn = transform.Find("selectBtn").gameObject;

        // The address picker appears only when the logged-in open ID matches
        // Constant.userSendRedPacketOpenID. Otherwise selectAddress stays null, which
        // SetSelectAddress and CleanData both check for.
        if (PlayerPrefs.GetString(Constant.weixinOpenID).ToString().Equals(Constant.userSendRedPacketOpenID))
        {
            selectBtn.SetActive(true);
            selectAddress = selectBtn.transform.Find("Label").GetComponent<UILabel>();

            UIEventListener.Get(selectBtn).onClick = OnClickBtn;
        } else
        {
            selectBtn.SetActive(false);
        }


        UIEventListener.Get (merchantCloseBtn).onClick = OnClickBtn;
        UIEventListener.Get (merchantCertified.gameObject).onClick = OnClickBtn;
		UIEventListener.Get (picTexture.gameObject).onClick = OnClickBtn;
		UIEventListener.Get(sendBtn).onClick = OnClickBtn;
		UIEventListener.Get(closeBtn).onClick = OnClickBtn;

    }
	
	void Update() {
		
	}
	
	/// <summary>
	/// Handlers are chosen by the clicked object's name, so renaming a child in the scene
	/// disconnects its button.
	/// </summary>
	private void OnClickBtn (GameObject go) {
		switch (go.name) {
		case "closeBtn":
			FindObjectOfType<StartUp>().GetCurrentCityMerchant();
			break;
		case "sendBtn":
			StartCoroutine(SendRedPacket());
			break;

        case "selectBtn":
            FindObjectOfType<StartUp>().OnOpenAMap(1);
            break;
		case "picBtn":
			UIManager.Instance.PushPanel (UIPanelType.UIOpenPhotoPanel);
            UIOpenPhotoPanel.picType = "1";
			break;
		case "merchantCloseBtn":
			UIManager.Instance.PopPanel ();
			break;
        // Pops the merchant sub-panel first. It then opens the merchant data panel when
        // ReviewState is 1, or the application form otherwise.
        case "merchantCertified":
            UIManager.Instance.PopPanel();

            if (Constant.ReviewState == 1) {
				UIManager.Instance.PushPanel (UIPanelType.UIMerchantDataPanel);
			} else {
				UIManager.Instance.PushPanel (UIPanelType.UIApplyMerchantPanel);
			}
		    break;
		}
	}
	
	/// <summary>
	/// The checks run in order, and the first failure shows a tip and stops. They cover the
	/// picture, an amount within 1 to 10000, a count within 1 to 100, a non-empty message, and then
	/// a location. Amount and count are parsed as whole numbers.
	/// </summary>
	private IEnumerator SendRedPacket() {
		yield return 0;
		
		if (picTexture.mainTexture == null) {
			TipsManager.Instance().OnShowTips("必须选择一张图片",3f,-300f);
			yield break;
		}
		
		
		
		
		if (sendObjectLabel.text.Equals ("全部")) {
			giveType = "0";
		} else if (sendObjectLabel.text.Equals ("男生")) {
			giveType = "1";
		} else if (sendObjectLabel.text.Equals ("女生")) {
			giveType = "2";
		}
		
		if (redPacketMoneyLabel.text.Length == 0) {
			TipsManager.Instance().OnShowTips("红包金额不能为空",3f,-300f);
			yield break;
		}
		
		if (int.Parse(redPacketMoneyLabel.text) < 1) {
			TipsManager.Instance().OnShowTips("红包金额不能低于1元",3f,-300f);
			yield break;
		}
		
		if (int.Parse(redPacketMoneyLabel.text) > 10000) {
			TipsManager.Instance().OnShowTips("红包金额不能大于10000元",3f,-300f);
			yield break;
		}

		
		if (redPacketdCountLabel.text.Length == 0) {
			TipsManager.Instance().OnShowTips("红包数量不能为空",3f,-300f);
			yield break;
		}

		if (int.Parse(redPacketdCountLabel.text) > 100) {
			TipsManager.Instance().OnShowTips("红包数量不能大于100个",3f,-300f);
			yield break;
		}

		if (int.Parse(redPacketdCountLabel.text) < 1) {
			TipsManager.Instance().OnShowTips("红包数量不能小于1个",3f,-300f);
			yield break;
		}

		
		if (leaveMessageLabel.GetComponent<UIInput> ().value.Length < 1) {
			TipsManager.Instance().OnShowTips("请填写红包描述",3f,-300f);
			yield break;
		}
		
		
		string coord = FindObjectOfType<StartUp>().GetCoordinate ();
		if (!string.IsNullOrEmpty(coord)) {
			Latitude = coord.Split(',')[0];
			Longitude = coord.Split(',')[1];
		} else {
			TipsManager.Instance().OnShowTips("获取当前坐标失败,请授权定位",3f,-300f);
			yield break;
		}
		
		// Only the payment starts here; the packet itself is uploaded later by sendRedPacket.
		StartCoroutine (SendManager.AppPay (DefineServerAction.redPay, redPacketMoneyLabel.text,string.Empty));

		
	}

	/// <summary>
	/// Re-reads the file at picFilePath and compresses it through Constant.compressionPic. It then
	/// sends the form values, the stored coordinates, StartUp's current address and the nickname.
	/// </summary>
	public void sendRedPacket (){
		byte[] picBytes = null;
		picBytes = Constant.compressionPic(picFilePath);
		StartCoroutine(SendManager.SendUserMoneyRedPacket(PlayerPrefs.GetString(Constant.weixinOpenID),redPacketdCountLabel.text,redPacketMoneyLabel.text,giveType,leaveMessageLabel.text,Latitude,Longitude,FindObjectOfType<StartUp>().GetAddress(),PlayerPrefs.GetString(Constant.nickName),picBytes));
	}

	public void iosAppTest (){
		TipsManager.Instance().OnShowTips("发布成功", 3f, -300f);
        FindObjectOfType<StartUp>().GetCurrentCityMerchant();
	}


    public override void OnEnter() {
		Debug.Log(gameObject.name + " OnEnter");
		gameObject.SetActive(true);
	}
	
	public override void OnPause() {
		Debug.Log(gameObject.name + " OnPause");
	}
	
	public override void OnResume() {
		Debug.Log(gameObject.name + " OnResume");
	}
	
	public override void OnExit() {
		Debug.Log(gameObject.name + " OnExit");
        gameObject.SetActive(false);
        CleanData();
	}

    public void SetSelectAddress(string address)
    {

        if (selectAddress != null)
        {
            selectAddress.text = address;
        }
    }

    public IEnumerator ShowPic(string filePath)
    {
        picFilePath = filePath;

        WWW www = new WWW("file://" + filePath);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("加载本地贴图出错：" + filePath + "------" + www.error);
        }
        else
        {
            picTexture.mainTexture = www.texture;
            picTexture.transform.Find("Label").gameObject.SetActive(false);
            picTexture.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Resets the placeholder message and clears the input value. It also empties the shared
    /// selectCoordinate and selectCoordinateAddress, so the next publish starts with no chosen
    /// location.
    /// </summary>
    private void CleanData() {
        redPacketdCountLabel.GetComponent<UIInput>().value = string.Empty;
        redPacketMoneyLabel.GetComponent<UIInput>().value = string.Empty;
        leaveMessageLabel.text = "你想对大家说...";
        leaveMessageLabel.GetComponent<UIInput>().value = string.Empty;
        picTexture.mainTexture = null;
        picTexture.transform.Find("Label").gameObject.SetActive(true);
		picTexture.GetComponent<BoxCollider>().enabled = true;

        Constant.selectCoordinate = string.Empty;

        if (selectAddress != null)
        {
            selectAddress.text = "请选择投放地点";
        }
        Constant.selectCoordinateAddress = string.Empty;
    }

	/// <summary>
	/// True shows the form controls and hides the merchant sub-panel; false does the reverse.
	/// </summary>
	public void ShowOrHide(bool isShow) {
		transform.Find ("merchantPanel").gameObject.SetActive (!isShow);
		transform.Find ("Anchor_topleft/closeBtn").gameObject.SetActive (isShow);
		transform.Find ("Anchor").gameObject.SetActive (isShow);
		transform.Find ("merchantCertified").gameObject.SetActive (isShow);
	}
}
