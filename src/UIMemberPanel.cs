/*
 * Shows the list of sub-level members that UIUserMemberPanel asked the server for. After the panel
 * is entered, OnLoadData polls once a second until Constant._getUserSubLevelList holds entries. It
 * then builds one memberItem row per entry under the scroll view and hides the loading panel.
 * OnExit stops the polling and destroys the rows, so re-entering rebuilds them from the list.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 成员信息
/// </summary>
public class UIMemberPanel : BasePanel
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
        // Polling starts 1 s after entry and repeats every 1 s. The method is found by its string
        // name, so renaming OnLoadData breaks this without a compile error.
        InvokeRepeating("OnLoadData", 1, 1);
    }

    void OnLoadData()
    {
        if (Constant._getUserSubLevelList.Count != 0)
        {
            CancelInvoke("OnLoadData");
            for (int i = 0; i < Constant._getUserSubLevelList.Count; i++)
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("UIPanel/userInfo/memberItem")) as GameObject;
                go.transform.parent = parent;
                // Rows stack 50 units apart from y=170, so entry 0 sits at 170 and entry 3 at 20.
                go.transform.localPosition = new Vector3(0, 170 + i * -50, 0);
                go.transform.localScale = Vector3.one;
                // Any State other than "0" shows as activated.
                go.transform.Find("state").GetComponent<UILabel>().text = Constant._getUserSubLevelList[i].State.Equals("0") ? "未激活" : "已激活";
                go.transform.Find("name").GetComponent<UILabel>().text = Constant._getUserSubLevelList[i].NickName;
                go.transform.Find("money").GetComponent<UILabel>().text = Constant._getUserSubLevelList[i].GetMoney + "元";
                go.transform.Find("date").GetComponent<UILabel>().text = Constant._getUserSubLevelList[i].CreateTime;
            }
            UILoadingPanel.Init.Hide();
        }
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
        OnDestroyMember();
        gameObject.SetActive(false);
    }

    private void OnDestroyMember()
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
}
