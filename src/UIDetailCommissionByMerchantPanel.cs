/*
 * Lists commission records per merchant in a scroll view within the UIManager panel stack. OnEnter
 * polls once a second, starting after one second, until Constant._getDetailCommissionByMerchant
 * holds entries. It then builds one row per record and hides the loading panel, and OnExit stops
 * polling and destroys the rows.
 */
using UnityEngine;
using DG.Tweening;

public class UIDetailCommissionByMerchantPanel : BasePanel
{

	private GameObject closeBtn;
	private Transform parent;

	void Start ()
	{
		closeBtn = transform.Find ("closeBtn").gameObject;
		parent = transform.Find ("Scroll View");

		UIEventListener.Get (closeBtn).onClick = OnClickCloseBtn;

	}

	void Update ()
	{
		
	}

	private void OnClickCloseBtn (GameObject go)
	{
		UIManager.Instance.PopPanel ();
	}

	public override void OnEnter ()
	{
		Debug.Log (gameObject.name + " OnEnter");
		this.gameObject.SetActive (true);
		transform.DOPunchScale (Vector3.one * 0.1f, 0.5f, 10, 1);
        InvokeRepeating ("OnLoadData", 1.0f, 1.0f);
	}

	private void OnLoadData ()
	{
		// An empty list means the data has not arrived, so polling continues until OnExit cancels
		// it.
		if (Constant._getDetailCommissionByMerchant.Count != 0) {
            CancelInvoke("OnLoadData");
            for (int i = 0; i < Constant._getDetailCommissionByMerchant.Count; i++) {
				GameObject go = Instantiate (Resources.Load<GameObject> ("UIPanel/userInfo/memberItem"));
				go.transform.parent = parent;
				// Rows step 50 units down from y 170: i = 0 sits at 170, i = 3 at 20.
				go.transform.localPosition = new Vector3 (0, 170 + i * -50, 0);
				go.transform.localScale = Vector3.one;
				// State "0" shows 未兑换; any other value shows 已兑换.
				go.transform.Find ("state").GetComponent<UILabel> ().text = Constant._getDetailCommissionByMerchant [i].State.Equals ("0") ? "未兑换" : "已兑换";
				go.transform.Find ("name").GetComponent<UILabel> ().text = Constant._getDetailCommissionByMerchant [i].NickName;
				go.transform.Find ("money").GetComponent<UILabel> ().text = Constant._getDetailCommissionByMerchant [i].GetMoney + "元";
				go.transform.Find ("date").GetComponent<UILabel> ().text = Constant._getDetailCommissionByMerchant [i].CreateTime;
			}
			UILoadingPanel.Init.Hide ();
		}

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
		CancelInvoke ("OnLoadData");
		OnDestroyMember ();
		this.gameObject.SetActive (false);
	}

	private void OnDestroyMember ()
	{
		// Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
		// and every child is reached.
		for (int i = 0; i < parent.childCount; i++) {
			Destroy (parent.GetChild (i).gameObject);
		}
	}
}
