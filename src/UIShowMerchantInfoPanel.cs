/*
 * Displays an opened red packet, either cash or a coupon, with sender name, message and a
 * downloaded picture. ShowRedPacket fills it from explicit arguments, while ShowInfo reads
 * Constant.currentRedPacketInfo and also reports the grab to TDManager. Both then start the
 * close-button countdown and the picture download. OnEnter looks up every child widget, so it must
 * run before either Show method. Closing pops the panel and, for packets shown through ShowInfo,
 * resumes the scene they came from.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UIShowMerchantInfoPanel : BasePanel {
	private UILabel moneyLabel,nameLabel;
	private UISprite icon;
	private UILabel messageLabel;
	private GameObject closeBtn;
	private UITexture pic;
	private UILabel timesLabel;
	private UITexture bigPic;
	private UILabel tips;
	
	/// <summary>
	/// True only when the panel was filled by ShowInfo. It decides whether closing restarts the
	/// packet scene, and it is reset on every close.
	/// </summary>
	private bool isFormUserOrGame;

	void Start () {

	}

	/// <summary>
	/// Fits the enlarged copy to 900 wide for landscape or 600 high otherwise, keeping the aspect
	/// ratio. A 1200x800 texture gets scale 900/1200 = 0.75, giving 900x600. An 800x1200 texture
	/// gets 600/1200 = 0.5, giving 400x600. A square one takes the else branch and becomes 600x600.
	/// </summary>
	private void OnClickPic(GameObject go) {
		bigPic.gameObject.SetActive (true);
		bigPic.mainTexture = pic.mainTexture;
		
		float temp = Mathf.Max(bigPic.mainTexture.width,bigPic.mainTexture.height);
		float temp0 = 600f / temp;
		
		if (bigPic.mainTexture.width > bigPic.mainTexture.height) {
			temp0 = 900f / temp;
			bigPic.width = 900;
			bigPic.height = (int)(bigPic.mainTexture.height * temp0);
		} else {
			temp0 = 600f/ bigPic.mainTexture.height;
			
			bigPic.height = 600;
			bigPic.width = (int)(bigPic.mainTexture.width * temp0);
			
		}
		
		bigPic.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
	}
	
	private void OnClickCanel(GameObject go) {
		
		if(isFormUserOrGame) {

            // Nearby-merchant entries spawn a new random red packet. Otherwise the AR camera is
            // closed and the current city's merchants are reloaded.
            if (Constant.isNearbyMerchantEnter)
            {
                FindObjectOfType<RandomRedPacket>().CreateHongBao();

            } else
            {

                FindObjectOfType<EasyAR.CameraDeviceBehaviour>().Close();
                FindObjectOfType<StartUp>().GetCurrentCityMerchant();

            }

		}
		
		isFormUserOrGame = false;
		UIManager.Instance.PopPanel ();
	}
	
	public void ShowRedPacket(string isMoney,string redMoney,string redType,string name,string instruction,string msg,string picUrl) {
        isFormUserOrGame = false;
        // isMoney "1" means cash. redType "3" only switches the icon to the user sprite; the name
        // shown is the same either way.
        if (isMoney.Equals ("1")) {
			moneyLabel.text = redMoney + "元";
            tips.text = "现金红包";
            if (redType.Equals ("3")) {
				icon.spriteName = "user";
				nameLabel.text = name;
			} else {
				icon.spriteName = "merchant";
				nameLabel.text = name;
			}
		} else {
			icon.spriteName = "merchant";
			moneyLabel.text = instruction;
			nameLabel.text = name;
            tips.text = "优惠券";

        }
		messageLabel.text = msg;
		StartCoroutine(HideTimesLabel ());
		StartCoroutine (getPic (picUrl));
	}
	
	public void ShowInfo() {
		isFormUserOrGame = true;

        if (Constant.currentRedPacketInfo.isMoney == 1)
        {
            moneyLabel.text = Constant.currentRedPacketInfo.redMoney + "元";
            tips.text = "现金红包";


            if (string.IsNullOrEmpty(Constant.merchantName))
            {
                icon.spriteName = "user";
                nameLabel.text = Constant.currentRedPacketInfo.name;
            }
            else
            {
                icon.spriteName = "merchant";
                nameLabel.text = Constant.merchantName;
            }

            // merchantUnionID is split on commas. When its first field equals the stored sender
            // open ID and its second is "2", the grab is logged as a user's cash packet; otherwise
            // it is logged as a merchant's.
            if(Constant.merchantUnionID.Split(',')[0].ToString().Equals(Constant.userSendRedPacketOpenID) && Constant.merchantUnionID.Split(',')[1].ToString().Equals("2"))
            {
                Debug.Log("gradusermoney..............");
                TDManager.instance.GrabUserMoney(System.Convert.ToSingle(Constant.currentRedPacketInfo.redMoney));
            }
            else
            {
                TDManager.instance.GrabMoney(System.Convert.ToSingle(Constant.currentRedPacketInfo.redMoney));
            }


        } else {
			icon.spriteName = "merchant";
			moneyLabel.text = Constant.currentRedPacketInfo.instruction;
			nameLabel.text = Constant.currentRedPacketInfo.name;
            tips.text = "优惠券";
            TDManager.instance.GrabCoupon ();
		}
		messageLabel.text = Constant.currentRedPacketInfo.msg;
		StartCoroutine(HideTimesLabel ());
		StartCoroutine (getPic (Constant.currentRedPacketInfo.pic));
	}
	
	
	/// <summary>
	/// Counts 5 down to 0 with one label update per second, so the close button stays hidden for
	/// six seconds before it is shown again.
	/// </summary>
	IEnumerator HideTimesLabel() {
		closeBtn.SetActive (false);
		for (int i=5; i>=0; i--) {
			yield return new WaitForSeconds (1);
			timesLabel.text = i + string.Empty;
		}
		timesLabel.text = string.Empty;
		closeBtn.SetActive (true);
	}
	
	IEnumerator getPic(string urlArgs){
		string url = urlArgs;
		Debug.Log (url);
		WWW headurlwww = new WWW(url);
		yield return headurlwww;
		if(headurlwww.isDone){
			if(string.IsNullOrEmpty(headurlwww.error)){
				pic.mainTexture = headurlwww.texture;		
			}else {
				Debug.Log ("headurlwww.error:" + headurlwww.error);
			}
		}

	}

	/// <summary>
	/// Widgets are looked up on every entry, not in Start. The Show methods and CleanData depend on
	/// these references being set.
	/// </summary>
	public override void OnEnter() {
		Debug.Log(gameObject.name + " OnEnter");
		gameObject.SetActive(true);
		closeBtn = transform.Find ("closeBtn").gameObject;
		pic = transform.Find ("Scroll View/pic").GetComponent<UITexture>();
		messageLabel = transform.Find ("Scroll View/message").GetComponent<UILabel>();
		nameLabel = transform.Find ("name").GetComponent<UILabel>();
		moneyLabel = transform.Find ("money").GetComponent<UILabel>();
		icon = transform.Find ("icon").GetComponent<UISprite>();
		timesLabel = transform.Find ("times").GetComponent<UILabel> ();
		bigPic = transform.Find ("Panel/bigPic").GetComponent<UITexture> ();
		tips = transform.Find ("tips").GetComponent<UILabel> ();
		UIEventListener.Get (bigPic.gameObject).onClick = OnClickBigPic;
		UIEventListener.Get(closeBtn).onClick = OnClickCanel;
		UIEventListener.Get(pic.gameObject).onClick = OnClickPic;
		transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);

	}

	private void OnClickBigPic (GameObject go) {
		go.SetActive (false);
	}

	public override void OnPause() {
		Debug.Log(gameObject.name + " OnPause");
	}

	public override void OnResume() {
		Debug.Log(gameObject.name + " OnResume");
	}

	public override void OnExit() {
		Debug.Log(gameObject.name + " OnExit");
		// Clears the shared packet info so stale data does not carry over. CleanData resets the
		// labels and picture but leaves tips and the icon as they were.
		Constant.currentRedPacketInfo = null;
		gameObject.SetActive (false);
		CleanData ();
	}

	private void CleanData() {
		moneyLabel.text = string.Empty;
		nameLabel.text = string.Empty;
		messageLabel.text = string.Empty;
		pic.mainTexture = null;
	}
}
