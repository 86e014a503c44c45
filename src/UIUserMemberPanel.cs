/*
 * Shows the user's commission totals, plus the member count and commission for each of three
 * sub-levels. It also routes to the member list, merchant income, rules and sharing. OnEnter sends
 * a GetUserCommission request and polls once a second. OnLoadData fills the labels once
 * Constant._recivierGetUserCommission is set, taking the per-level totals from
 * Constant._memberCommissionList. Clicking a level asks the server for that level's members and
 * swaps this panel for UIMemberPanel, whose own poll then renders Constant._getUserSubLevelList.
 */
using System;
using System.Text;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 用户信息
/// </summary>
public class UIUserMemberPanel : BasePanel
{
    private GameObject closeBtn;

    /// <summary>
    /// These fields hold the objects found in Start. The three totals keep their Label one level
    /// down, while the per-level count and commission objects are the labels themselves.
    /// </summary>
    private GameObject TotalCommison;
    private GameObject TotalExtract;
    private GameObject CanExtract;
    private GameObject oneMemberCount;
    private GameObject oneMemberTotalCommison;
    private GameObject twoMemberCount;
    private GameObject twoMemerTotalCommison;
    private GameObject threeMemberCount;
    private GameObject threeMemberTotalCommsion;

    private GameObject receiveBtn;
    private GameObject shareBtn;
    private GameObject ruleBtn;

    void Start()
    {
        closeBtn = transform.Find("closeBtn").gameObject;
        TotalCommison = transform.Find("TotalCommison").gameObject;
        TotalExtract = transform.Find("TotalExtract").gameObject;
        CanExtract = transform.Find("CanExtract").gameObject;
        receiveBtn = transform.Find("receiveBtn").gameObject;
        shareBtn = transform.Find("shareBtn").gameObject;
        ruleBtn = transform.Find("ruleBtn").gameObject;
        oneMemberCount = transform.Find("oneMember/members").gameObject;
        oneMemberTotalCommison = transform.Find("oneMember/totalCommison/Label").gameObject;
        twoMemberCount = transform.Find("twoMember/members").gameObject;
        twoMemerTotalCommison = transform.Find("twoMember/totalCommison/Label").gameObject;
        threeMemberCount = transform.Find("threeMember/members").gameObject;
        threeMemberTotalCommsion = transform.Find("threeMember/totalCommison/Label").gameObject;

        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;
        // All three level blocks share one handler, which tells them apart by the object's name.
        UIEventListener.Get(transform.Find("oneMember").gameObject).onClick = OnClickMember;
        UIEventListener.Get(transform.Find("twoMember").gameObject).onClick = OnClickMember;
        UIEventListener.Get(transform.Find("threeMember").gameObject).onClick = OnClickMember;

        UIEventListener.Get(receiveBtn).onClick = OnClickreceiveBtn;
        UIEventListener.Get(shareBtn).onClick = OnClickShareBtn;
        UIEventListener.Get(ruleBtn).onClick = OnClickRuleBtn;

    }

    void OnClickRuleBtn(GameObject go)
    {
        UIManager.Instance.PushPanel(UIPanelType.UIRulePanel);
    }

    void OnClickShareBtn(GameObject go)
    {
        // Sharing goes through the first SharedManager found in the scene, with an empty argument.
        FindObjectOfType<SharedManager>().OnShareClick(string.Empty);
    }

    void OnClickreceiveBtn(GameObject go)
    {
        // This panel is popped before UIReceiveIncomePanel is pushed, as OnClickMember does with
        // UIMemberPanel.
        UIManager.Instance.PopPanel();
        UIManager.Instance.PushPanel(UIPanelType.UIReceiveIncomePanel);
    }

    void OnClickMember(GameObject go)
    {
        Debug.Log("OnClickMember:" + go.name);
        // tta becomes the level sent to the server: 1 for oneMember, 2 for twoMember and 3 for any
        // other name.
        int tta = 0;
        if (go.name.Equals("oneMember"))
        {
            tta = 1;
            // A level whose commission label reads exactly "0" sends no request and keeps this
            // panel open.
            if (oneMemberTotalCommison.GetComponent<UILabel>().text.Equals("0"))
            {
                return;
            }
        }
        else if (go.name.Equals("twoMember"))
        {
            tta = 2;
            if (twoMemerTotalCommison.GetComponent<UILabel>().text.Equals("0"))
            {
                return;
            }
        }
        else
        {
            tta = 3;
            if (threeMemberTotalCommsion.GetComponent<UILabel>().text.Equals("0"))
            {
                return;
            }
        }
        // The level goes to the server as a string. UIMemberPanel then polls
        // Constant._getUserSubLevelList until it has entries.
        SendManager.SendServerData(DefineServerAction.GetUserSubLevel, PlayerPrefs.GetString(Constant.weixinOpenID), tta.ToString(), string.Empty);
        UIManager.Instance.PopPanel();
        UIManager.Instance.PushPanel(UIPanelType.UIMemberPanel);
    }

    void Update()
    {

    }

    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        gameObject.SetActive(true);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
        SendManager.SendServerData(DefineServerAction.GetUserCommission,
                 PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
        // Repeats every 1 s after a 1 s delay, and OnLoadData cancels it once the result is
        // non-null. The method is found by its string name.
        InvokeRepeating("OnLoadData", 1, 1);
    }

    private void OnLoadData()
    {
        // Only the null check gates the update. The summary labels get a 元 suffix, and each count
        // is wrapped as (n人).
        if (Constant._recivierGetUserCommission != null)
        {
            TotalCommison.transform.Find("Label").GetComponent<UILabel>().text
                = Constant._recivierGetUserCommission.TotalCommison + "元";
            TotalExtract.transform.Find("Label").GetComponent<UILabel>().text =
                Constant._recivierGetUserCommission.TotalExtract + "元";
            CanExtract.transform.Find("Label").GetComponent<UILabel>().text =
                Constant._recivierGetUserCommission.CanExtract + "元";
            oneMemberCount.GetComponent<UILabel>().text = "(" +
                Constant._recivierGetUserCommission.LevelACount + "人)";
            twoMemberCount.GetComponent<UILabel>().text = "(" +
                Constant._recivierGetUserCommission.LevelBCount + "人)";
            threeMemberCount.GetComponent<UILabel>().text = "(" +
                Constant._recivierGetUserCommission.LevelCCount + "人)";
            // Each entry writes the label of its SubLevel: "1" and "2" map to levels one and two,
            // and any other value maps to level three. A later entry for the same level overwrites
            // an earlier one.
            for (int i = 0; i < Constant._memberCommissionList.Count; i++)
            {
                if (Constant._memberCommissionList[i].SubLevel.Equals("1"))
                {
                    oneMemberTotalCommison.GetComponent<UILabel>().text =
                        Constant._memberCommissionList[i].TotalMoeny + "元";
                }
                else if (Constant._memberCommissionList[i].SubLevel.Equals("2"))
                {
                    twoMemerTotalCommison.GetComponent<UILabel>().text =
                        Constant._memberCommissionList[i].TotalMoeny + "元";
                }
                else
                {
                    threeMemberTotalCommsion.GetComponent<UILabel>().text =
                        Constant._memberCommissionList[i].TotalMoeny + "元";
                }
            }
            // The poll is cancelled only after all labels are written, so a result that arrives
            // with an empty member list still ends it.
            UILoadingPanel.Init.Hide();
            CancelInvoke("OnLoadData");
        }
    }

    void OnClickCloseBtn(GameObject go)
    {
        UIManager.Instance.PopPanel();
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
        gameObject.SetActive(false);
    }
}
