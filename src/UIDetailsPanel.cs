/*
 * Lists trade records. OnEnter starts a request through SendManager, and Update polls
 * Constant.isDetailsFinish, clearing it and building one row per entry in Constant._DetailsList.
 * Each row is a prefab under the scroll view, labelled with pay type, amount and time. OnExit
 * hides the panel and destroys the rows.
 */
using UnityEngine;

public class UIDetailsPanel :  BasePanel {
	UIScrollView scrollViewDetails;

	GameObject closeBtn;

	// Use this for initialization
	void Start () {
		scrollViewDetails = transform.Find ("Scroll View").GetComponent<UIScrollView> ();
		closeBtn = transform.Find ("closeBtn").gameObject;

		UIEventListener.Get (closeBtn).onClick = OnClickBtn;

		Debug.Log (Util.NewDateTime (long.Parse ("1526310481987")).ToString ("yyyy-MM-dd HH:mm:ss"));
	}

	void OnClickBtn(GameObject go){
		switch (go.name) {
		case "closeBtn":
			UIManager.Instance.PopPanel();
			break;
		default:
			break;
		}
	}

	// Update is called once per frame
	void Update () {
		if(Constant.isDetailsFinish){
			Constant.isDetailsFinish = false;
			setDetailsData();
		}

	}

	void setDetailsData(){
		for(int i=0;i<Constant._DetailsList.Count;i++){
			GameObject detailsItemPanel = (GameObject)Instantiate(Resources.Load<GameObject>("UIPanel/DetailsItem"));
			detailsItemPanel.transform.parent = scrollViewDetails.transform;
			// Rows stack 50 units apart starting at y 145, so row 2 sits at y 45.
			detailsItemPanel.transform.localPosition = new Vector3(-317,145-i*50,0);
			detailsItemPanel.transform.localScale = new Vector3(1,1,1);

			// payType 1, 2 and 3 each map to a label; any other value leaves the prefab's type
			// text unchanged.
			if(Constant._DetailsList[i].payType.Equals("1")){
				detailsItemPanel.transform.Find("type").GetComponent<UILabel>().text = "提现";
			}else if(Constant._DetailsList[i].payType.Equals("2")){
				detailsItemPanel.transform.Find("type").GetComponent<UILabel>().text = "发红包";
			}else if(Constant._DetailsList[i].payType.Equals("3")){
				detailsItemPanel.transform.Find("type").GetComponent<UILabel>().text = "购买道具";
			}
			detailsItemPanel.transform.Find("money").GetComponent<UILabel>().text = Constant._DetailsList[i].money + "元";
			// Strips quotes, slashes and the Date( ) wrapper so only digits remain; for example,
			// "/Date(1500)/" becomes 1500 before Util.NewDateTime converts it.
			string time = Constant._DetailsList[i].time.Replace("\"",string.Empty).Replace("/",string.Empty).Replace("Date(",string.Empty).Replace(")",string.Empty);
			detailsItemPanel.transform.Find("time").GetComponent<UILabel>().text = Util.NewDateTime(long.Parse(time)).ToString("yyyy-MM-dd HH:mm:ss");
		}
	}

	public override void OnEnter ()
	{
		Debug.Log(gameObject.name + " OnEnter");
		gameObject.SetActive (true);
		DG.Tweening.ShortcutExtensions.DOPunchScale(transform,Vector3.one * 0.1f,0.5f,10,1);
		
		StartCoroutine(SendManager.GetUserTradeDetail(PlayerPrefs.GetString(Constant.weixinOpenID)));
	}
	
	public override void OnPause ()
	{
		Debug.Log(gameObject.name + " OnPause");
	}
	
	public override void OnResume ()
	{
		Debug.Log(gameObject.name + " OnResume");
	}
	
	public override void OnExit ()
	{
		Debug.Log(gameObject.name + " OnExit");
		gameObject.SetActive (false);

		DelScrollviewItem();
	}

	void DelScrollviewItem(){
		Debug.Log("scrollViewRedPacket.transform.childCount:"+scrollViewDetails.transform.childCount);
		// Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
		// and every row gets removed.
		for (int i = 0; i < scrollViewDetails.transform.childCount; i++) {
			GameObject itemObj = scrollViewDetails.transform.GetChild(i).gameObject;
			Destroy(itemObj);
			itemObj = null;
		}
	}
}
