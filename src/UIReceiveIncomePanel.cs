/*
 * Lists the merchants that pay the user commission and leads to a detail view for each one.
 * OnEnter sends a GetUserCommissionByMerchant request with the open ID stored in PlayerPrefs under
 * Constant.weixinOpenID, then starts a one-second poll. OnLoadData hides the loading panel once
 * Constant.isLoadGetUserCommissionByMerchantFinish is set. It builds one merchantItem row per
 * entry in Constant._getUserCommissionByMerchantList. A row's detail button requests that
 * merchant's detail by phone number and swaps this panel for UIDetailCommissionByMerchantPanel.
 * OnExit stops the poll and destroys the rows.
 */
using System.Text;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 商家收益
/// </summary>
public class UIReceiveIncomePanel : BasePanel
{
    private GameObject closeBtn;
    private Transform parent;

    void Start()
    {
        closeBtn = transform.Find("closeBtn").gameObject;
        parent = transform.Find("Scroll View");
        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;
    }

    void Update()
    {

    }

    void OnClickCloseBtn(GameObject go)
    {
        UIManager.Instance.PopPanel();
    }

    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        gameObject.SetActive(true);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
        SendManager.SendServerData(DefineServerAction.GetUserCommissionByMerchant,
          PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
        // The poll starts 1 s after the request and repeats every 1 s until rows are built or
        // OnExit cancels it. An empty result keeps it running.
        InvokeRepeating("OnLoadData", 1, 1);
    }

    void OnLoadData()
    {
        if (Constant.isLoadGetUserCommissionByMerchantFinish)
        {
            // The flag is cleared as it is consumed, so the loading panel is hidden once per
            // finished load. This happens even when the list is empty.
            Constant.isLoadGetUserCommissionByMerchantFinish = false;
            UILoadingPanel.Init.Hide();
        }
        if (Constant._getUserCommissionByMerchantList.Count != 0)
        {
            // The poll is cancelled before building, so rows are added only once per entry.
            CancelInvoke("OnLoadData");
            for (int i = 0; i < Constant._getUserCommissionByMerchantList.Count; i++)
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("UIPanel/userInfo/merchantItem")) as GameObject;
                go.transform.parent = parent;
                go.transform.localPosition = new Vector3(0, 170 + i * -50, 0);
                go.transform.localScale = Vector3.one;
                go.transform.Find("name").GetComponent<UILabel>().text = Constant._getUserCommissionByMerchantList[i].MerchantName;
                go.transform.Find("totalmoney").GetComponent<UILabel>().text = Constant._getUserCommissionByMerchantList[i].TotalMoeny + "元";
                go.transform.Find("extract").GetComponent<UILabel>().text = Constant._getUserCommissionByMerchantList[i].Extract + "元";
                go.transform.Find("address").GetComponent<UILabel>().text = Constant._getUserCommissionByMerchantList[i].MerchantAddress;
                go.transform.Find("telphone").GetComponent<UILabel>().text = Constant._getUserCommissionByMerchantList[i].MerchantPhone;
                UIEventListener.Get(go.transform.Find("detailBtn").gameObject).onClick = OnClickDetailBtn;
            }
        }
    }

    public void OnClickDetailBtn(GameObject go)
    {
        // go is the row's detailBtn, so its parent is the row, and the phone number comes from
        // that row's telphone label.
        string TelPhone = go.transform.parent.Find("telphone").GetComponent<UILabel>().text;
        SendManager.SendServerData(DefineServerAction.GetDetailCommissionByMerchant,
            PlayerPrefs.GetString(Constant.weixinOpenID), TelPhone, string.Empty);
        // This panel is popped before the detail panel is pushed, so its OnExit clears these rows.
        UIManager.Instance.PopPanel();
        UIManager.Instance.PushPanel(UIPanelType.UIDetailCommissionByMerchantPanel);
    }

    public override void OnPause()
    {
        Debug.Log(gameObject.name + " OnPause");
    }

    public override void OnResume()
    {
        Debug.Log(gameObject.name + " OnResume");
    }

    public override void OnExit()
    {
        Debug.Log(gameObject.name + " OnExit");
        CancelInvoke("OnLoadData");
        OnDestroyMerchant();
        gameObject.SetActive(false);
    }

    private void OnDestroyMerchant()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
        // runs and every row is reached.
        for (int i = 0; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
}
