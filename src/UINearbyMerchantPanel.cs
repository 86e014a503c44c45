/*
 * Shows merchants with red packets near the user. OnEnter scans Constant._merchantRedPacketList
 * and keeps merchant entries whose Constant.GetLocationDistance is under 1000, adding one
 * MerchantItem row per distinct merchantUnionID. OnExit destroys those rows. Closing hands control
 * to StartUp.GetCurrentCityMerchant.
 */
using UnityEngine;
using SanNiuSignal;
using System.Collections.Generic;
using DG.Tweening;

public class UINearbyMerchantPanel : BasePanel {

	private bool isHaveMerchant;
	private Transform scrollviewTran;
    /// <summary>
    /// Union IDs already shown in this visit. The list is cleared on each OnEnter so that
    /// duplicates are skipped.
    /// </summary>
    List<string> merchantUnionIDList=new List<string>();
	// Use this for initialization
	void Start () {
		UIEventListener.Get (transform.Find ("closeBtn").gameObject).onClick = OnClickCloseBtn;
	}

	// Update is called once per frame
	void Update () {
	
	}

	private void OnClickCloseBtn(GameObject go){
        Object.FindObjectOfType<StartUp>().GetCurrentCityMerchant();
	}

	public override void OnEnter()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnEnter");
		this.gameObject.SetActive(true);
		scrollviewTran=transform.Find ("Scroll View");
		isHaveMerchant = false;
		transform.DOPunchScale (Vector3.one*0.1f,0.5f,10,1);
		
		int nearbyMerchantCount = 0;
        merchantUnionIDList.Clear();
		for (int i = 0; i < Constant._merchantRedPacketList.Count; i++) {
			// Only entries whose MerchantOrUser equals 1 are considered. positionX and positionY
			// must parse as doubles, or double.Parse throws.
			if (Constant._merchantRedPacketList[i].MerchantOrUser==1) {
				if (Constant.GetLocationDistance(double.Parse(Constant._merchantRedPacketList[i].positionX),double.Parse(Constant._merchantRedPacketList[i].positionY))<1000) {
					// This is set before the duplicate check, so a merchant seen twice still
					// counts as found.
					isHaveMerchant = true;
                    if (merchantUnionIDList.Contains(Constant._merchantRedPacketList[i].merchantUnionID))
                    {
                        continue;
                    }
                        merchantUnionIDList.Add(Constant._merchantRedPacketList[i].merchantUnionID);
					GameObject temp = (GameObject)Instantiate (Resources.Load("UIPanel/NearbyMerchant/MerchantItem"));
					temp.transform.parent = scrollviewTran;
					// Rows step down by 78: the first at y 78, the second at 0 and the third at
					// -78.
					temp.transform.localPosition = new Vector3 (0, 78 - nearbyMerchantCount * 78, 0);
					temp.transform.localScale = Vector3.one;
					nearbyMerchantCount++;
					temp.transform.Find ("Label").GetComponent<UILabel> ().text = Constant._merchantRedPacketList [i].merchantName;
					// Passes the union ID, MerchantOrUser, positionX and positionY as one
					// comma-joined string, such as id,1,x,y.
					temp.GetComponent<NearbyMerchant> ().merchantUnionID = Constant._merchantRedPacketList [i].merchantUnionID+","+Constant._merchantRedPacketList [i].MerchantOrUser+","+Constant._merchantRedPacketList [i].positionX+","+Constant._merchantRedPacketList [i].positionY;
					temp.GetComponent<NearbyMerchant> ().merchantCode = Constant._merchantRedPacketList [i].merchantCode;
				}
			}
		}

		if (!isHaveMerchant) {
			TipsManager.Instance ().OnShowTips ("附近没有找到商家...",3f,0);
		}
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

		// scrollviewTran is assigned in OnEnter, so OnExit needs OnEnter to have run. Destroy is
		// deferred to the end of the frame, which keeps childCount stable during the loop.
		for (int i = 0; i < scrollviewTran.childCount; i++) {
			Destroy (scrollviewTran.GetChild (i).gameObject);
		}
	}
}
