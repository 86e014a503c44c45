/*
 * Shows the user's profile page: name, ID, avatar, prop count, sound setting and the list of red
 * packets, plus buttons that push other panels. OnEnter sends GetUserReds and polls AddRedPacket
 * every two seconds until Constant.isLoadGetUserRedPacketFinish is set. AddRedPacket then builds
 * RedPacketItem rows and starts a second poll for the prop count. Server replies arrive only
 * through static Constant flags and lists, so each poll clears its flag after reading it. A
 * loading indicator runs alongside, and a reload button resends the request once it times out.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class UIUserInfoPanel : BasePanel
{
	private UILabel userNameLabel;//名称
	private UILabel propCountLabel;
	
	private GameObject closeBtn;
	private GameObject shareBtn;
	
	private UIScrollView redPacketScrollView;
	private UILabel useridLabel;//用户唯一标识
	private UITexture headImgTex;//头像
	private GameObject openBGSoundBtn;
	private GameObject aboutBtn;
	private GameObject memberBtn;
	private GameObject getMorePropBtn;
	private GameObject feedbackBtn;
	private GameObject startBtn;
	private GameObject quitLabel;
	private GameObject taskBtn, walletBtn,InquireBtn;

	private GameObject loading;
	/// <summary>
	/// True once the red packet list has arrived; HideLoading reads it to decide whether to offer
	/// reload.
	/// </summary>
	private bool isLoadingFinish;

	void Start ()
	{
		loading = transform.Find ("loading").gameObject;
		closeBtn = transform.Find ("closeBtn").gameObject;
		shareBtn = transform.Find ("shareBtn").gameObject;
		redPacketScrollView = transform.Find ("Scroll View").GetComponent<UIScrollView> ();
		headImgTex = transform.Find ("headPanel/headImg").GetComponent<UITexture> ();
		useridLabel = transform.Find ("userIDLabel").GetComponent<UILabel> ();
		useridLabel.text = "用户ID:  " + PlayerPrefs.GetString (Constant.userID);
		aboutBtn = transform.Find ("aboutBtn").gameObject;
		openBGSoundBtn = transform.Find ("openBGSound").gameObject;
		memberBtn = transform.Find ("memberBtn").gameObject;
		getMorePropBtn = transform.Find ("jianbg").gameObject;
		feedbackBtn = transform.Find ("feedbackBtn").gameObject;
		// startBtn holds the scroll view's tipsLabel, the hint shown when the user has no packets.
		startBtn = redPacketScrollView.transform.Find ("tipsLabel").gameObject;
		quitLabel = transform.Find ("quitLabel").gameObject;
		taskBtn = transform.Find ("taskBtn").gameObject;
		walletBtn = transform.Find ("walletBtn").gameObject;
		InquireBtn = transform.Find ("InquireBtn").gameObject;

		/***绑定UI事件***/
		UIEventListener.Get (closeBtn).onClick = OnClickBtn;
		// Every button shares OnClickBtn, which tells them apart by GameObject name.
		UIEventListener.Get (shareBtn).onClick = OnClickBtn;
		UIEventListener.Get (openBGSoundBtn).onClick = OnClickBtn;
		UIEventListener.Get (aboutBtn).onClick = OnClickBtn;
		UIEventListener.Get (memberBtn).onClick = OnClickBtn;
		UIEventListener.Get (getMorePropBtn).onClick = OnClickBtn;
		UIEventListener.Get (feedbackBtn).onClick = OnClickBtn;
		UIEventListener.Get (quitLabel).onClick = OnClickBtn;
		UIEventListener.Get (taskBtn).onClick = OnClickBtn;
		UIEventListener.Get (walletBtn).onClick = OnClickBtn;
		UIEventListener.Get (InquireBtn).onClick = OnClickBtn;

		StartCoroutine (loadHeadImg ());
		// A stored BgSound of 1 shows 打开, and any other value, including the 0 returned for an
		// unset key, shows 关闭; OnOpenBGSound keeps the same mapping.
		if (PlayerPrefs.GetInt (Constant.BgSound) == 1) {
			openBGSoundBtn.transform.Find ("Label").GetComponent<UILabel> ().text = "打开";
		} else {
			openBGSoundBtn.transform.Find ("Label").GetComponent<UILabel> ().text = "关闭";
		}

		UIEventListener.Get (transform.Find ("reload").gameObject).onClick = OnClickBtn;
	}

	public void ShowLoading (bool isShow)
	{
		// reload is hidden first; with isShow false it stays hidden, and only HideLoading brings
		// it back.
		this.transform.Find ("reload").gameObject.SetActive (false);
		this.transform.Find ("loading").gameObject.SetActive (isShow);
		if (isShow) {
			isLoadingFinish = false;
			// Each call with true starts its own timer coroutine.
			StartCoroutine (HideLoading ());
		} else {
			isLoadingFinish = true;
			this.transform.Find ("reload").gameObject.SetActive (isShow);
		}
	}

	IEnumerator HideLoading ()
	{
		// 5 × 120 = 600 seconds, so the spinner times out after ten minutes and reload is offered
		// if the list has still not arrived.
		yield return new WaitForSeconds (5.0f * 120.0f);
		this.transform.Find ("loading").gameObject.SetActive (false);

		if (!isLoadingFinish) {
			this.transform.Find ("reload").gameObject.SetActive (true);
		}
	}
	//加载头像图片
	IEnumerator loadHeadImg ()
	{
		// An empty or missing headImageUrl skips the download and leaves the avatar texture
		// unchanged.
		var headimgurl = PlayerPrefs.GetString (Constant.headImageUrl);
        if (!string.IsNullOrEmpty(headimgurl))
        {
            
            var headurlwww = new WWW(headimgurl);
            
            yield return headurlwww;
            if (headurlwww.isDone)
            {
                // On error the texture stays unchanged and only a log line is written.
                if (string.IsNullOrEmpty(headurlwww.error))
                {
                    headImgTex.mainTexture = headurlwww.texture;
                }
                else
                {
                    Debug.Log("headurlwww.error:" + headurlwww.error);
                }
                    
            }
        }
        
    }
	private void InitRedPacketList ()
	{

		// Builds ten local sample entries: even i become coupons such as "4 5折优惠卷", odd i become
		// cash worth 10 × (i + 1), so i = 3 gives 40.
		for (int i = 0; i < 10; i++) {
			RedPacketData data = new RedPacketData ();
			data.redPacket_ID = i.ToString ();
			data.redPacket_Merchant = (i + " 红动全城").ToString ();
			if (i % 2 == 0) {
				data.isRedPacketOrCoupons = false;
				data.redPacket_Coupons = (i + " 5折优惠卷").ToString ();
			} else {
				data.isRedPacketOrCoupons = true;
				data.redPacket_Money = 10 * (i + 1);
			}
			redPacketDataList.Add (data);
		}
	}

	private List<RedPacketData> redPacketDataList = new List<RedPacketData> ();

	private void AddRedPacket ()
	{
		// Runs under InvokeRepeating and returns early until the GetUserReds reply flag is set.
		if (!Constant.isLoadGetUserRedPacketFinish) {
			return;
		}
		ShowLoading (false);
		// The poll is cancelled and the flag cleared, so rows are built once for each reply that
		// is seen.
		CancelInvoke ("AddRedPacket");
		SendUserProps ();
		Constant.isLoadGetUserRedPacketFinish = false;

		if (Constant._GetUserRedPacket.Count != 0) {
			startBtn.SetActive (false);
		} else {
			startBtn.SetActive (true);
		}

		for (int i = 0; i < Constant._GetUserRedPacket.Count; i++) {
			GameObject go = Instantiate (Resources.Load<GameObject> ("UIPanel/userInfo/RedPacketItem"));
			go.transform.parent = redPacketScrollView.transform;
			// Rows sit at x -137 and step 133 down from y 133: i = 0 at 133, i = 1 at 0, i = 2 at
			// -133.
			go.transform.localPosition = new Vector3 (-137, 133 - i * 133, 0);
			go.transform.localScale = Vector3.one;
			go.GetComponent<RedPacketItem> ().SetData (Constant._GetUserRedPacket [i]);
		}
	}
	public void SendUserProps ()
	{
		SendManager.SendServerData (DefineServerAction.UserProps, PlayerPrefs.GetString (Constant.weixinOpenID), string.Empty, string.Empty);
		// Polls every 0.2 s after 0.1 s; propCountLabel is assigned in OnEnter, so this relies on
		// OnEnter having run.
		InvokeRepeating ("UpdateUserProps", 0.1f, 0.2f);
	}

	private void UpdateUserProps ()
	{
		if (Constant.isUserPropsFinish) {
			CancelInvoke ("UpdateUserProps");

			Constant.isUserPropsFinish = false;
			propCountLabel.text = Constant.propCount.ToString ();
		}
	}
	private void OnClickBtn (GameObject go)
	{
		// Cases match GameObject names in the hierarchy, so renaming an object in the prefab
		// disconnects its case without any error.
		switch (go.name) {
		case "reload":
			ShowLoading (true);
			SendManager.SendServerData (DefineServerAction.GetUserReds, PlayerPrefs.GetString (Constant.weixinOpenID), string.Empty, string.Empty);
			break;
		case "closeBtn":
			// With a UIGamePanel present this panel is popped; otherwise
			// StartUp.GetCurrentCityMerchant is called instead.
			if (FindObjectOfType <UIGamePanel> () != null)
				UIManager.Instance.PopPanel ();
			else
				FindObjectOfType<StartUp> ().GetCurrentCityMerchant ();
			break;
		case "shareBtn":
			UIManager.Instance.PushPanel (UIPanelType.UISharedPanel);
			break;
		case "openBGSound":
			OnOpenBGSound ();
			break;
		case "aboutBtn":
			OpenAboutPanel ();
			break;
		case "memberBtn":
			OpenUserMember ();
			break;
		case "jianbg":
			OpenMorePanel ();
			break;
		case "feedbackBtn":
			OpenFeedback ();
			break;
		case "startBtn":
			OpenAMap ();
			break;
		case "quitLabel":
			OnQuit ();
			break;
		case "taskBtn":
			OpenTaskBtn ();
			break;
		case "walletBtn":
			OpenWallet ();
			break;
		case "InquireBtn":
			InquireRedPacketd ();
			break;
		}
	}

	private void OpenWallet ()
	{
		UIManager.Instance.PushPanel (UIPanelType.UIWalletPanel);
	}

	private void OpenTaskBtn ()
	{
		UIManager.Instance.PushPanel (UIPanelType.UISignInPanel);
	}

	private void OpenAMap ()
	{
		// Pops this panel before asking UIMainPanel to open the map.
		UIManager.Instance.PopPanel ();
		FindObjectOfType <UIMainPanel> ().OnOpenAMap ();

	}

	private void OpenFeedback ()
	{
		UIManager.Instance.PushPanel (UIPanelType.UIFeedbackPanel);
	}

	private void OpenMorePanel ()
	{
		UIManager.Instance.PushPanel (UIPanelType.UIPayShopPanel);
	}
	
	private void OpenUserMember ()
	{
		UIManager.Instance.PushPanel (UIPanelType.UIUserMemberPanel);
	}

	private void OpenAboutPanel ()
	{
		UIManager.Instance.PushPanel (UIPanelType.UIAboutPanel);
	}

	private void OnOpenBGSound ()
	{
		// Toggles both the stored flag and the live volume: 1 sets volume 0.5, stores 0 and shows
		// 关闭; otherwise volume 0, store 1, show 打开.
		if (PlayerPrefs.GetInt (Constant.BgSound) == 1) {
            SoundManager.initsance._ASound.volume = 0.5f;
            PlayerPrefs.SetInt (Constant.BgSound, 0);
			this.openBGSoundBtn.transform.Find ("Label").GetComponent<UILabel> ().text = "关闭";
		} else {
            SoundManager.initsance._ASound.volume=0;
            PlayerPrefs.SetInt (Constant.BgSound, 1);
			this.openBGSoundBtn.transform.Find ("Label").GetComponent<UILabel> ().text = "打开";
		}
	}

	void Update ()
	{

	}

	public override void OnEnter ()
	{
		Debug.Log (gameObject.name + " OnEnter");
		this.gameObject.SetActive (true);
		transform.DOPunchScale (Vector3.one * 0.1f, 0.5f, 10, 1);
		// On first entry OnEnter runs before Start, so the labels it needs are looked up here;
		// UpdateUserProps depends on propCountLabel being set.
		userNameLabel = transform.Find ("userNameLabel").GetComponent<UILabel> ();
		userNameLabel.text = PlayerPrefs.GetString (Constant.nickName);
		propCountLabel = transform.Find ("propCountLabel").GetComponent<UILabel> ();
		propCountLabel.text = Constant.propCount.ToString ();
		ShowLoading (true);
		SendManager.SendServerData (DefineServerAction.GetUserReds, PlayerPrefs.GetString (Constant.weixinOpenID), string.Empty, string.Empty);
		// The first check comes after 1 s, then every 2 s.
		InvokeRepeating ("AddRedPacket", 1.0f, 2.0f);
	}

	public override void OnPause ()
	{
		Debug.Log (gameObject.name + " OnPause");
	}

	public override void OnResume ()
	{
		Debug.Log (gameObject.name + " OnResume");
	}

	public override void OnExit ()
	{
		Debug.Log (gameObject.name + " OnExit");
		// Rows are destroyed on exit so the next OnEnter rebuilds them from a fresh reply.
		OnDestroyItem ();
		this.gameObject.SetActive (false);
	}

	private void OnDestroyItem ()
	{
		for (int i = 0; i < redPacketScrollView.transform.childCount; i++) {
			GameObject go = redPacketScrollView.transform.GetChild (i).gameObject;
			// tipsLabel is the empty-list hint and must survive; Destroy is deferred to frame end,
			// so indexing up to childCount still reaches every child.
			if (!go.name.Equals ("tipsLabel")) {
				Destroy (go);
				go = null;
			}
		}
	}

	private void InquireRedPacketd ()
	{
		UIManager.Instance.PushPanel (UIPanelType.UIMerchantInquireRedPacketPanel);
	}

	private void OnQuit ()
	{
		// Pops this panel, then pushes UIAppStoreAuditLoginPanel when Constant.isAppstoreAudit is
		// set and UILoginPanel otherwise.
		UIManager.Instance.PopPanel ();

		if (Constant.isAppstoreAudit) {
			UIManager.Instance.PushPanel (UIPanelType.UIAppStoreAuditLoginPanel);
		} else {
			UIManager.Instance.PushPanel (UIPanelType.UILoginPanel);
		}
	}
}
