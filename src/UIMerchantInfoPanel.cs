/*
 * Displays the contact details of the first approved merchant and offers a way into the red-packet
 * search. Start caches the six labels and three buttons, wires the buttons to one name-switched
 * handler and fills the labels once through SetData. OnEnter and OnExit show and hide the panel.
 */
using UnityEngine;
using SanNiuSignal;
using DG.Tweening;

public class UIMerchantInfoPanel : BasePanel {

	private UILabel merchantIDLabel;
	private UILabel merchantCityLabel;
	private UILabel merchantNameLabel;
	private UILabel merchantAddressLabel;
	private UILabel merchantContactsLabel;
	private UILabel merchantTelphoneLabel;
	private GameObject closeBtn;
	private GameObject InquireRedPacketBtn;
	private GameObject InquireCommissionBtn;

	// Use this for initialization
	void Start () {
		merchantIDLabel = transform.Find ("merchantID/Label").GetComponent<UILabel> ();
		merchantCityLabel = transform.Find ("merchantCity/Label").GetComponent<UILabel> ();
		merchantNameLabel = transform.Find ("merchantName/Label").GetComponent<UILabel> ();
		merchantAddressLabel = transform.Find ("merchantAddress/Label").GetComponent<UILabel> ();
		merchantContactsLabel = transform.Find ("merchantContacts/Label").GetComponent<UILabel> ();
		merchantTelphoneLabel = transform.Find ("merchantTelphone/Label").GetComponent<UILabel> ();
		closeBtn = transform.Find ("closeBtn").gameObject;
		InquireRedPacketBtn = transform.Find ("InquireRedPacketBtn").gameObject;
		InquireCommissionBtn = transform.Find ("InquireCommissionBtn").gameObject;
		UIEventListener.Get (closeBtn).onClick = OnClickBtn;
		UIEventListener.Get (InquireRedPacketBtn).onClick = OnClickBtn;
		UIEventListener.Get (InquireCommissionBtn).onClick = OnClickBtn;
		SetData ();
	}

	/// <summary>
	/// Close pops this panel off the UIManager stack. The red-packet button pushes the inquiry
	/// panel on top, so closing that panel returns here.
	/// </summary>
	private void OnClickBtn(GameObject go){
		switch (go.name) {
		case "closeBtn":
			UIManager.Instance.PopPanel ();
			break;
		case "InquireRedPacketBtn":
			//查询红包
			UIManager.Instance.PushPanel(UIPanelType.UIMerchantInquireRedPacketPanel);
			break;
		case"InquireCommissionBtn":
                break;
		}
	}
	// Update is called once per frame
	void Update () {
		
	}

	public override void OnEnter()
	{
		UnityEngine.Debug.Log(this.gameObject.name+" OnEnter");
		this.gameObject.SetActive(true);
		// DOTween punch: the panel scales out by 0.1 on every axis and springs back over 0.5
		// seconds, with 10 vibrations and an elasticity of 1.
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
	}

	/// <summary>
	/// Copies fields of Constant._reviewPassMerchantList[0] into the labels, which needs a
	/// non-empty list. In this file it runs only from Start, so reopening the panel keeps the first
	/// values unless another caller invokes it.
	/// </summary>
	public void SetData(){
		merchantIDLabel.text = Constant._reviewPassMerchantList [0].merchantID;
		merchantCityLabel.text = Constant._reviewPassMerchantList [0].merchantCity;
		merchantNameLabel.text = Constant._reviewPassMerchantList [0].merchantName;
		merchantAddressLabel.text = Constant._reviewPassMerchantList [0].merchantAddress;
		merchantContactsLabel.text = Constant._reviewPassMerchantList [0].merchantContect;
		merchantTelphoneLabel.text = Constant._reviewPassMerchantList [0].merchantTelphone;
	}
}
