/*
 * Shows the wallet balance and the total already withdrawn, with buttons to withdraw or view
 * details. OnEnter requests the account from the server. Update polls
 * Constant.isGetUserAccountFinish and copies entries 0 and 1 of _getUserAccountList into the
 * labels.
 */
using UnityEngine;
using DG.Tweening;

public class UIWalletPanel : BasePanel {

	private UILabel moneyLable;
	private UILabel haveWithdrawalLable;

	void Start () {
		UIEventListener.Get(transform.Find("closeBtn").gameObject).onClick = OnClickBtn;
		UIEventListener.Get(transform.Find("withdrawalBtn").gameObject).onClick = OnClickBtn;
		UIEventListener.Get(transform.Find("rechargeBtn").gameObject).onClick = OnClickBtn;
		UIEventListener.Get(transform.Find("detailBtn").gameObject).onClick = OnClickBtn;
		moneyLable = transform.Find("moneyLable").GetComponent<UILabel>();
		haveWithdrawalLable = transform.Find("haveWithdrawalLable").GetComponent<UILabel>();
	}

	void OnClickBtn (GameObject go) {

		if (go.name.Equals ("closeBtn")) {
			UIManager.Instance.PopPanel ();
		} else if (go.name.Equals ("withdrawalBtn")) {
			UIManager.Instance.PushPanel (UIPanelType.UIWithdrawalPanel);
		} else if (go.name.Equals ("rechargeBtn")) {

		} else if (go.name.Equals ("detailBtn")) {
			UIManager.Instance.PushPanel(UIPanelType.UIDetailsPanel);
		}

	}

	void Update () {
		// The flag is reset before the checks, so each reply is handled once. An empty list leaves
		// the labels unchanged.
		if (Constant.isGetUserAccountFinish) {
			Constant.isGetUserAccountFinish = false;
			if (moneyLable != null && Constant._getUserAccountList.Count != 0) {
				moneyLable.text = "余额:" + Constant._getUserAccountList[0]+"元";
				haveWithdrawalLable.text = "已领取" + Constant._getUserAccountList[1]+"元";
			}
		}
	}

	public override void OnEnter() {
		Debug.Log(gameObject.name + " OnEnter");
		gameObject.SetActive(true);
		transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
		// The result is not returned here; it is read back in Update through the Constant flag and
		// list.
		SendManager.SendServerData (DefineServerAction.GetUserAccount, PlayerPrefs.GetString (Constant.weixinOpenID), string.Empty, string.Empty);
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
	}
}
