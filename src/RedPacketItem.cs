/*
 * Shows one of the user's red packets as a list row and drives its detail popup, which is created
 * on demand and kept in the static Constant.lookPanel so the coroutines and the close handler
 * reach the same panel. SetData must run first: it stores the server record and wires the row's
 * look and packet buttons. From the popup, cash packets are redeemed by a ChangeRed request whose
 * reply Update picks up through shared Constant flags. Other packets get a QR code fetched in two
 * downloads, first an HTML page and then the image it links. Sharing and the merchant info panel
 * are handed to other managers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RedPacketItem : MonoBehaviour
{
	/// <summary>
	/// Server record for this row; every handler reads from it, so SetData must set it before any
	/// click.
	/// </summary>
	private Recivier_GetUserReds _redPacketData;
    private UITexture QRCodeTex;
    private string shareMoneyTitle = string.Empty;
    /// <summary>
    /// Set only when this row sends a ChangeRed request, so Update reacts to the shared finish flag
    /// for this row alone.
    /// </summary>
    private bool isChanging;

	public void SetData (Recivier_GetUserReds data)
	{
		_redPacketData = data;
		transform.Find ("MoneyLabel").GetComponent<UILabel> ().text = _redPacketData.instruction.ToString ();
		// Assigning onClick replaces any earlier handler, so calling SetData again rebinds the
		// buttons rather than stacking clicks.
		UIEventListener.Get (transform.Find ("lookBtn").gameObject).onClick = OnClickLookBtn;
		UIEventListener.Get (transform.Find ("redPacket").gameObject).onClick = OnClickRedPacket;
	}

	private void OnClickLookBtn (GameObject go)
	{
		// The popup is parented to the row's grandparent so it sits outside the scrolling list;
		// position and scale are reset because reparenting keeps world values.
		Constant.lookPanel = Instantiate (Resources.Load<GameObject> ("UIPanel/userInfo/UILookRedPacketInfoPanel"));

		Constant.lookPanel.transform.parent = transform.parent.parent;
		Constant.lookPanel.transform.localPosition = Vector3.zero;
		Constant.lookPanel.transform.localScale = Vector3.one;
		Constant.lookPanel.transform.DOPunchScale (Vector3.one * 0.1f, 0.5f, 10, 1);
		// redType "3" shows just the name with the user icon; every other type shows name plus
		// address with the merchant icon.
		if (_redPacketData.redType.Equals ("3")) {
			Constant.lookPanel.transform.Find ("MerchantNameLabel").GetComponent<UILabel> ().text = _redPacketData.merchantdName;
			Constant.lookPanel.transform.Find ("icon").GetComponent<UISprite> ().spriteName = "user";
		} else {
			Constant.lookPanel.transform.Find ("MerchantNameLabel").GetComponent<UILabel> ().text = "商家名称:" + _redPacketData.merchantdName + "\n商家地址:" + _redPacketData.merchantAddress;
			Constant.lookPanel.transform.Find ("icon").GetComponent<UISprite> ().spriteName = "merchant";
		}

		Constant.lookPanel.transform.Find ("IDLabel").GetComponent<UILabel> ().text = "查询码:" + _redPacketData.redSn;

		// isMoney is parsed as an int, so a non-numeric value throws here; 1 shows the cash amount
		// and hides instructionLabel1, while any other number shows it.
		if (int.Parse (_redPacketData.isMoney) == 1) {
			Constant.lookPanel.transform.Find ("MoneyLabel").GetComponent<UILabel> ().text = _redPacketData.redMoney.ToString ();
			Constant.lookPanel.transform.Find ("instructionLabel").GetComponent<UILabel> ().text = _redPacketData.instruction;
			Constant.lookPanel.transform.Find ("instructionLabel1").gameObject.SetActive (false);
		} else {
			Constant.lookPanel.transform.Find ("instructionLabel1").gameObject.SetActive (true);
			Constant.lookPanel.transform.Find ("instructionLabel").GetComponent<UILabel> ().text = _redPacketData.instruction;
		}


		//2为已兑换(根据不同红包类型，有不同操作)
		if (int.Parse (_redPacketData.recivierState) == 2) {
			// With the collider off, clicks no longer reach exchangeBtn, so a redeemed packet
			// cannot be sent again from this popup.
			Constant.lookPanel.transform.Find ("exchangeBtn").GetComponent<BoxCollider> ().enabled = false;
			Constant.lookPanel.transform.Find ("exchangeBtn/Label").GetComponent<UILabel> ().text = "已兑换";
		}
		// Handlers are bound on every open because each open instantiates a fresh popup.
		UIEventListener.Get (Constant.lookPanel.transform.Find ("closeBtn").gameObject).onClick = OnClickLookInfoCloseBtn;
		UIEventListener.Get (Constant.lookPanel.transform.Find ("shareBtn").gameObject).onClick = OnClickShareBtn;
		UIEventListener.Get (Constant.lookPanel.transform.Find ("exchangeBtn").gameObject).onClick = OnClickexchangeBtnBtn;
	}

	private void OnClickRedPacket (GameObject go)
	{
		// The panel is pushed first so it is active when FindObjectOfType looks for it, since that
		// call returns only active objects.
		UIManager.Instance.PushPanel (UIPanelType.UIShowMerchantInfoPanel);
		FindObjectOfType <UIShowMerchantInfoPanel> ().ShowRedPacket (_redPacketData.isMoney,
            _redPacketData.redMoney, _redPacketData.redType, _redPacketData.merchantdName, _redPacketData.instruction, _redPacketData.msg, _redPacketData.picUrl);

	}

	private void OnClickexchangeBtnBtn (GameObject go)
	{
		// The server reply arrives later through Constant and is handled in Update.
		if (int.Parse (_redPacketData.isMoney) == 1) {
			isChanging = true;
			SendManager.SendServerData (DefineServerAction.ChangeRed, _redPacketData.redSn.ToString (), PlayerPrefs.GetString (Constant.weixinOpenID), string.Empty);

		} else {
			//若果为查询码兑换，查询码和openID做成二维码
			Constant.lookPanel.transform.Find ("QrCodeBg").gameObject.SetActive (true);

			// Tapping the backdrop deactivates its parent, which hides the whole QrCodeBg group
			// again.
			UIEventListener.Get (Constant.lookPanel.transform.Find ("QrCodeBg/qrcodeBg").gameObject).onClick = OnClickQrCodeBg;

			StartCoroutine (generateQRCode ());
		}

	}

	private void OnClickQrCodeBg (GameObject go)
	{
		go.transform.parent.gameObject.SetActive (false);
	}

	IEnumerator generateQRCode ()
	{
		// The encoded text is the openID and redSn joined by a comma.
		WWW wwwQrCode = new WWW ("https://cli.im/api/qrcode/code?text=" + PlayerPrefs.GetString (Constant.weixinOpenID) + "," + _redPacketData.redSn.ToString () + "&mhid=YOUR_MHID");
		yield return wwwQrCode;
		if (wwwQrCode.isDone && string.IsNullOrEmpty (wwwQrCode.error)) {
			// Skips the 9-character "<img src=" marker plus three more characters and keeps the
			// rest of the page.
			string textStr = wwwQrCode.text.Substring (wwwQrCode.text.IndexOf ("<img src=") + 12, wwwQrCode.text.Length - (wwwQrCode.text.IndexOf ("<img src=") + 12));

			string picUrl = textStr.Substring (0, textStr.IndexOf ("\""));

			print (picUrl);

			StartCoroutine (generatePic (picUrl));
		}

	}

	IEnumerator generatePic (string url)
	{
		WWW wwwPic = new WWW ("https://" + url);
		yield return wwwPic;
		// Constant.lookPanel is null once the popup is closed, so a late image is dropped instead
		// of being written to a destroyed panel.
		if (wwwPic.isDone && Constant.lookPanel != null) {
			if (string.IsNullOrEmpty (wwwPic.error)) {
				Constant.lookPanel.transform.Find ("QrCodeBg/qrcode").GetComponent<UITexture> ().mainTexture = wwwPic.texture;
				Constant.lookPanel.transform.Find ("QrCodeBg/Label").GetComponent<UILabel> ().text = "兑换码:" + _redPacketData.redSn;
			} else {
				Debug.Log (wwwPic.error);
				TipsManager.Instance ().OnShowTips (wwwPic.error, 3.0f, -300);
			}
		}
		wwwPic.Dispose ();
	}

	private void OnClickShareBtn (GameObject go)
	{
		//the text to be shared
		string shareTitle = string.Empty;
		shareTitle = "我在" + _redPacketData.merchantdName + "抢到了" + _redPacketData.instruction + "，抢到就可以领，无条件没限制！";

		Debug.Log ("shareTitle:" + shareTitle);
        
        FindObjectOfType<SharedManager>().OnShareClick(shareTitle);

    }

    /// <summary>
    /// Only the row whose exchange button sent the request takes the shared flag, and the
    /// redemption is credited with that row's cash value.
    /// </summary>
    void Update ()
	{
		// Clearing the shared finish flag lets the next ChangeRed reply be seen; cash is credited
		// only when the message is exactly "兑换成功", but the message is shown as a tip either way.
		if (isChanging && Constant.isChangeRedFinish) {
			isChanging = false;
			Constant.isChangeRedFinish = false;
			if (Constant.changeRedMsg.Equals ("兑换成功")) {
				TDManager.instance.ReceiveMoney (float.Parse (_redPacketData.redMoney));
			}
            TipsManager.Instance ().OnShowTips (Constant.changeRedMsg, 3.0f, 0);
		}
	}

	private void OnClickLookInfoCloseBtn (GameObject go)
	{
		// Destroys the popup (the close button's parent) and nulls the shared reference that
		// generatePic checks.
		Destroy (go.transform.parent.gameObject);
		Constant.lookPanel = null;
	}
}
