/*
 * Shows the merchant dashboard: it fetches a QR-code image for the first approved merchant and
 * routes each button on the panel to other panels or actions. Start caches child objects by path,
 * hooks every button to OnClickBtn and starts the getQRCode download. OnClickBtn then picks an
 * action from the clicked object's name. UIManager's stack drives the panel through OnEnter and
 * OnExit, which only toggle whether it is active.
 */
using UnityEngine;
using System.Collections;
using SanNiuSignal;
using DG.Tweening;
using System.Collections.Generic;

public class UIMerchantDataPanel : BasePanel {

	//商家信息按钮
	private GameObject merchantInfo;
	//商家钱包按钮
	private GameObject merchantMoney;
	//商家优惠券按钮
	private GameObject merchantCoupon;
	//关闭按钮
	private GameObject closeBtn;
	private UITexture merchantCode;
	private GameObject downCodeBtn;
	private GameObject merchantAllBtn;
	private GameObject exchangeBtn;//转入零钱按钮
	static Dictionary<string, int> dv;
	// Use this for initialization
	void Start () {

	merchantInfo = transform.Find ("merchantInfoBtn").gameObject;
	merchantMoney = transform.Find ("merchantMoneyBtn").gameObject;
	merchantCoupon = transform.Find ("merchantCouponBtn").gameObject;

	merchantCode = transform.Find ("merchantCode").GetComponent<UITexture>();

		downCodeBtn = transform.Find ("downBtn").gameObject;


		closeBtn = transform.Find ("Anchor_topleft/closeBtn").gameObject;

	merchantAllBtn = transform.Find ("merchantAllBtn").gameObject;
		exchangeBtn = transform.Find ("exchangeBtn").gameObject;

	// All the buttons share one handler, so each GameObject name in the scene must match a case
	// label in OnClickBtn. A renamed button does nothing when clicked.
	UIEventListener.Get (exchangeBtn).onClick = OnClickBtn;
	UIEventListener.Get (merchantAllBtn).onClick = OnClickBtn;
		
	UIEventListener.Get (merchantInfo).onClick = OnClickBtn;
	UIEventListener.Get (merchantMoney).onClick = OnClickBtn;
	UIEventListener.Get (merchantCoupon).onClick = OnClickBtn;
		UIEventListener.Get (downCodeBtn).onClick = OnClickBtn;

		UIEventListener.Get (closeBtn).onClick = OnClickBtn;

		StartCoroutine (getQRCode ());
	}


	private void OnClickBtn(GameObject go){
		switch (go.name) {
		case "closeBtn":
			// Closing does not pop this panel; it hands control to StartUp.GetCurrentCityMerchant
			// instead.
			Object.FindObjectOfType<StartUp> ().GetCurrentCityMerchant ();
			break;
		case "downBtn":
			// Opens the same QR-code address that getQRCode downloads, this time in the external
			// browser.
			Application.OpenURL ("http://qrcode-service.example/Ajax/GetQRCode.ashx?payurl="+ Constant._reviewPassMerchantList [0].merchantUnionID +"&scale=6");
			break;
		case "merchantInfoBtn":
			UIManager.Instance.PushPanel (UIPanelType.UIMerchantInfoPanel);
			break;
		case "merchantMoneyBtn":
			UIManager.Instance.PushPanel (UIPanelType.UIMerchantMoneyRedPacketPanel);
			break;
		case "merchantCouponBtn":
			UIManager.Instance.PushPanel (UIPanelType.UIMerchantCouponPanel);
			break;
		case "merchantAllBtn":
                // The push must come first because FindObjectOfType only returns active objects,
                // so the user panel has to be active before ShowOrHide(false) can reach it.
                UIManager.Instance.PushPanel(UIPanelType.UIUserMoneyRedPacketPanel);
			Object.FindObjectOfType<UIUserMoneyRedPacketPanel> ().ShowOrHide (false);
			break;
		case "exchangeBtn":
			openQRcode ();
			break;
		}
	}

	/// <summary>
	/// Turns on the QRCodeManager component on GameManager and replaces this panel with the game
	/// panel on the UIManager stack. It then opens the scan view if the game panel is found.
	/// </summary>
	private void openQRcode(){
		GameObject.Find ("GameManager").GetComponent<QRCodeManager> ().enabled = true;
		UIManager.Instance.PopPanel ();
		UIManager.Instance.PushPanel (UIPanelType.UIGamePanel);
		UIGamePanel uigamepanel = UnityEngine.Object.FindObjectOfType<UIGamePanel> ();
		if (uigamepanel != null) {
			Object.FindObjectOfType<UIGamePanel> ().ShowScanCodePanel (true);
		}
	}
	// Update is called once per frame
	void Update () {
		
	}


	public override void OnEnter()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnEnter");
		this.gameObject.SetActive(true);
	}

	public override void OnPause()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnPause");
	}

	public override void OnResume()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnResume");
	}

	public override void OnExit()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnExit");
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Downloads the QR-code image for the first entry in Constant._reviewPassMerchantList, so that
	/// list needs at least one entry before Start runs. On success the texture goes to
	/// merchantCode; on error the error is only logged and the texture stays as it was.
	/// </summary>
	IEnumerator getQRCode(){
		string url =  "http://qrcode-service.example/Ajax/GetQRCode.ashx?payurl="+ Constant._reviewPassMerchantList [0].merchantUnionID +"&scale=6";
		UnityEngine.Debug.Log (url);
		WWW headurlwww = new WWW (url);
		// Yielding a WWW suspends the coroutine until the request has finished.
		yield return headurlwww;
		if (headurlwww.isDone) {
			if (string.IsNullOrEmpty (headurlwww.error)) {
				merchantCode.mainTexture = headurlwww.texture;
			} else {
				UnityEngine.Debug.Log ("headurlwww.error:" + headurlwww.error);
			}
		}
	}
}
