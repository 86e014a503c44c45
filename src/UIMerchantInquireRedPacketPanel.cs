/*
 * Lists the merchant's red packets in a scroll view, one row per run of packets that share a
 * creation time, with page-by-page browsing and a search by serial number and type. Every request
 * goes through SendManager.GetMerchantRedPacketList as a coroutine. The result lands in
 * Constant._InquireMerchantRedPacketList, and Update notices it by polling
 * Constant.isInquireMerchantRedPacketFinish. The isFind flag tells Update whether the finished
 * request was a search, which opens a result panel, or a page load, which rebuilds the rows.
 */
using UnityEngine;
using SanNiuSignal;
using DG.Tweening;

public class UIMerchantInquireRedPacketPanel : BasePanel {

	private UIScrollView scrollViewRedPacket;
	private GameObject closeBtn;
	private GameObject inquireBtn;
	private UILabel redSNLabel;
	private UILabel typeLabel;
	private GameObject gameObjectTemp;
	/// <summary>
	/// True from a search request until Update handles its completion.
	/// </summary>
	private bool isFind;
	private GameObject upPage;
	private GameObject downPage;
	/// <summary>
	/// Current page. OnEnter resets it to 1, and OnUpPage keeps it at 1 or above.
	/// </summary>
	private int NumPage=1;
	/// <summary>
	/// Creation time of the previous packet during SetData, used to detect where a new row starts.
	/// </summary>
	private string createTime=string.Empty;
	/// <summary>
	/// Row index during SetData, which sets each new row's vertical offset.
	/// </summary>
	private int j=0;
	private int count=1;
	/// <summary>
	/// Per-row counters for the three statuses. They are reset to 1 at each new row, and SetItem
	/// shows each value before incrementing it.
	/// </summary>
	private int NotReceiveCount=1;
	private int ReceivedCount=1;
	private int giveCount=1;
	// Use this for initialization
	void Start () {
		scrollViewRedPacket = transform.Find ("Scroll View").GetComponent<UIScrollView> ();
		closeBtn = transform.Find ("closeBtn").gameObject;
		inquireBtn = transform.Find ("inquireBtn").gameObject;
		redSNLabel = transform.Find ("inputRedSn/Label").GetComponent<UILabel> ();
		typeLabel = transform.Find ("selectBtn/Label").GetComponent<UILabel> ();
        upPage = transform.Find ("upPage").GetComponent<UIButton> ().gameObject;
		downPage = transform.Find ("downPage").GetComponent<UIButton> ().gameObject;
		UIEventListener.Get (upPage).onClick = OnClickBtn;
		UIEventListener.Get (downPage).onClick = OnClickBtn;

		UIEventListener.Get (inquireBtn).onClick = OnClickBtn;
		UIEventListener.Get (closeBtn).onClick = OnClickBtn;
	}



	private void OnClickBtn(GameObject go){
		switch (go.name) {
		case "closeBtn":
			UIManager.Instance.PopPanel ();
			break;
		case "inquireBtn":SendInquire ();
			break;
		case "upPage":
                OnUpPage();
			break;
		case "downPage":
                OnDownPage();
			break;
		}
	}

	public void OnUpPage(){
        
        // A step below page 1 is undone and no request is sent: on page 1, NumPage becomes 0, is
        // reset to 1, and the method returns.
        NumPage -=1;
		if (NumPage <= 0) {
            NumPage = 1;
			return;
		}
     
		DelScrollviewItem ();
		StartCoroutine (SendManager.GetMerchantRedPacketList(PlayerPrefs.GetString(Constant.weixinOpenID),string.Empty,string.Empty,NumPage,1000));
	}

	public void OnDownPage(){
		// The rows are cleared before the request, and new rows appear once Update sees the finish
		// flag.
		DelScrollviewItem ();
		NumPage += 1;
		StartCoroutine (SendManager.GetMerchantRedPacketList(PlayerPrefs.GetString(Constant.weixinOpenID),string.Empty,string.Empty,NumPage,1000));
	}
	private void SendInquire(){
		string type = string.Empty;
		// The selector text 全部 sends an empty type; any other label text is sent as the type
		// filter.
		if (typeLabel.text.Equals ("全部")) {
            type = string.Empty;
		} else {
            type = typeLabel.text;
		}
		UnityEngine.Debug.Log ("typeLabel:"+typeLabel.text);
		isFind = true;
        // Searches always ask for page 1 and leave NumPage unchanged.
        StartCoroutine(SendManager.GetMerchantRedPacketList(PlayerPrefs.GetString(Constant.weixinOpenID),redSNLabel.text,type,1,1000));
	}

	// Update is called once per frame
	void Update () {	
		// The flag is cleared at once, so each completed request is handled in one frame only.
		if (Constant.isInquireMerchantRedPacketFinish) {
			Constant.isInquireMerchantRedPacketFinish = false;
			if (isFind) {
				//提示红包被找到
				isFind = false;
				UIManager.Instance.PushPanel(UIPanelType.UIFindRedPacketSNPanel);
			} else {
                DelScrollviewItem();
				SetData ();
			}
		}
	}

	public override void OnEnter()
	{
		UnityEngine.Debug.Log(this.gameObject.name+" OnEnter");
		this.gameObject.SetActive(true);
		transform.DOPunchScale (Vector3.one*0.1f,0.5f,10,1);
		NumPage = 1;
		// Each entry loads page 1 with no serial or type filter.
		StartCoroutine (SendManager.GetMerchantRedPacketList(PlayerPrefs.GetString(Constant.weixinOpenID),string.Empty,string.Empty,1,1000));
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
		redSNLabel.text = string.Empty;
		this.gameObject.SetActive(false);
	}

	private void DelScrollviewItem(){
        UnityEngine.Debug.Log("scrollViewRedPacket.transform.childCount:"+scrollViewRedPacket.transform.childCount);
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is visited. The old rows still exist while SetData adds new ones in the
        // same frame.
        for (int i = 0; i < scrollViewRedPacket.transform.childCount; i++)
        {
            GameObject gameObject = scrollViewRedPacket.transform.GetChild(i).gameObject;
            Destroy (gameObject);
            gameObject = null;
        }
	}

	/// <summary>
	/// Walks the list in order and creates a row from the AllInquireRedPacketItem prefab whenever
	/// the creation time differs from the previous entry; otherwise SetItem updates the current
	/// row. Example with times A, A, B: row 0 at y 145 takes two entries, and row 1 at y 95 takes
	/// one.
	/// </summary>
	private void SetData(){
		j = 0;
		createTime = string.Empty;
		UnityEngine.Debug.Log ("InquireMerchantRedPacketList Count:"+Constant._InquireMerchantRedPacketList.Count);
		for (int i = 0; i < Constant._InquireMerchantRedPacketList.Count; i++) {
			// Only adjacent equal times are merged.
			if (!Constant._InquireMerchantRedPacketList [i].createTime.Equals (createTime)) {
				count = 1;
				NotReceiveCount = 1;
				ReceivedCount = 1;
				giveCount = 1;
				
				GameObject temp = (GameObject)Instantiate (Resources.Load<GameObject> ("UIPanel/AllInquireRedPacketItem"));
				gameObjectTemp = temp;
                temp.transform.parent = scrollViewRedPacket.transform;
                temp.transform.localPosition =new Vector3(-417,145-j*50,0);
                temp.transform.localScale = Vector3.one;
				SetItem (i);
				j++;
				createTime = Constant._InquireMerchantRedPacketList [i].createTime;
			} else {
				if (gameObjectTemp != null) {
					SetItem (i);
				}
				count++;

				createTime = Constant._InquireMerchantRedPacketList [i].createTime;

				
			}
		}
	}
	/// <summary>
	/// Writes entry i into the current row. The labels are overwritten on each call, so after a
	/// row's last entry the status labels show how many of its entries had each status. For
	/// example, two 未领取 entries show NotReceive as 1 and then 2.
	/// </summary>
	private void SetItem(int i){
		if (Constant._InquireMerchantRedPacketList [i].isMoney.Equals ("否")) {
			gameObjectTemp.transform.Find ("redtype").GetComponent<UILabel> ().text = Constant._InquireMerchantRedPacketList [i].Instruction;
		} else {
			gameObjectTemp.transform.Find ("redtype").GetComponent<UILabel> ().text = "现金红包";
		}
		// createTime must be a numeric string. long.Parse throws on anything else, which stops
		// SetData partway through the list.
		gameObjectTemp.transform.Find("createTime").GetComponent<UILabel>().text=Util.NewDateTime(long.Parse(Constant._InquireMerchantRedPacketList[i].createTime)).ToString("yyyy-MM-dd HH:mm:ss");
		if (Constant._InquireMerchantRedPacketList [i].status.Equals ("未领取")) {
            UILabel notRec = gameObjectTemp.transform.Find("NotReceive").GetComponent<UILabel>();
            notRec.text=(NotReceiveCount++).ToString();
		} else if (Constant._InquireMerchantRedPacketList [i].status.Equals ("已领取")) {
            UILabel rec=gameObjectTemp.transform.Find("Received").GetComponent<UILabel>();
            rec.text = (ReceivedCount++).ToString();
		} else {
            UILabel giv = gameObjectTemp.transform.Find("give").GetComponent<UILabel>();
            giv.text = (giveCount++).ToString();
		}
	}
}
