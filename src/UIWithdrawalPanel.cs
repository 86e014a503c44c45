/*
 * Lets the user withdraw wallet money. Confirming checks the once-a-day rule, the balance in
 * Constant._getUserAccountList[0] and a minimum amount. It then disables the confirm button and
 * calls SendManager.UserCash with GetResult as the callback, which re-enables the button and
 * handles the result code.
 */
using UnityEngine;
using DG.Tweening;

public class UIWithdrawalPanel : BasePanel {

	private UIInput inputMoney;

	void Start () {
		UIEventListener.Get(transform.Find("closeBtn").gameObject).onClick = OnClickBtn;
		UIEventListener.Get(transform.Find("sureBtn").gameObject).onClick = OnClickBtn;
		inputMoney = transform.Find ("input/Label").GetComponent<UIInput> ();
	}

	void OnClickBtn (GameObject go) {
		if (go.name.Equals ("closeBtn")) {
			UIManager.Instance.PopPanel ();
		} else if (go.name.Equals ("sureBtn")) {

			if(!Constant.JudgmentWithdrawal()) {
				TipsManager.Instance().OnShowTips("sorry,每日只能提现一次",3f,-300f);
				return ;
			}

			// An empty input does nothing. The amount is parsed as a whole number and compared
			// with the balance as a float. With a balance of 10.5, inputs 2 to 10 pass, 11 exceeds
			// the balance, and 1 is below the minimum of 2.
			if (inputMoney.value.Length != 0) {
				
				if(int.Parse(inputMoney.value) > float.Parse(Constant._getUserAccountList[0])) {
					TipsManager.Instance().OnShowTips("钱包余额不足",3f,-300f);
				} else if (int.Parse(inputMoney.value) < 2) {
					TipsManager.Instance().OnShowTips("提现金额必须大于2",3f,-300f);
				} else {
					// Disabled so repeated taps cannot send a second request while one is pending.
					// GetResult and OnExit turn it back on.
					go.GetComponent<BoxCollider>().enabled = false;
					StartCoroutine(SendManager.UserCash(PlayerPrefs.GetString(Constant.weixinOpenID),inputMoney.value,GetResult));
				}	
			}
			
		}
	}

	private void GetResult (string result) {
		transform.Find ("sureBtn").GetComponent<BoxCollider> ().enabled = true;
		// "100" means success. The server's date is saved under saveWithdrawalDate, the amount is
		// reported to TDManager, the panel is popped, and the account is requested again so the
		// wallet refreshes.
		if(result.Equals("100")) {
			TipsManager.Instance().OnShowTips("恭喜提现成功",3f,-300f);
			PlayerPrefs.SetString(Constant.saveWithdrawalDate, System.Convert.ToDateTime(Constant.GetNetDateTime()).ToShortDateString());

            TDManager.instance.Withdrawal(int.Parse(inputMoney.value));
            UIManager.Instance.PopPanel();
			SendManager.SendServerData(DefineServerAction.GetUserAccount,PlayerPrefs.GetString(Constant.weixinOpenID),string.Empty,string.Empty);
		} else if(result.Equals("-105")) {
			TipsManager.Instance().OnShowTips("请关注(示例科技)公众号授权",3f,-300f);
		} else {
			TipsManager.Instance().OnShowTips("提现失败,请阅读提现说明",3f,-300f);
		}
	}

	void Update () {
	
	}

	public override void OnEnter() {
		Debug.Log(gameObject.name + " OnEnter");
		gameObject.SetActive(true);
		transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);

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
		transform.Find ("sureBtn").GetComponent<BoxCollider> ().enabled = true;
		// Only the label's placeholder text is reset here.
		inputMoney.GetComponent<UILabel>().text = "请输入提现金额";
	}
}
