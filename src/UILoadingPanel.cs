/*
 * A loading overlay reached through the static Init, which Awake assigns. Show instantiates the
 * prefab under "UI Root" once and afterwards only reactivates it. Each Show schedules OnHide for
 * 30 seconds later; OnHide shows a poor-network tip and hides the overlay unless Hide cancels it
 * first.
 */
using UnityEngine;

public class UILoadingPanel : MonoBehaviour
{
    public static UILoadingPanel Init;
    private GameObject loadingPanel;

    void Awake()
    {
        Init = this;
    }

    void Start()
    {
    }

    public void Show()
    {
        if (loadingPanel == null)
        {
            loadingPanel =
                Instantiate(Resources.Load<GameObject>("UIPanel/UILoadingPanel")) as
                    GameObject;
            loadingPanel.transform.parent = GameObject.Find("UI Root").transform;
            loadingPanel.transform.localPosition = Vector2.zero;
            loadingPanel.transform.localScale = Vector3.one;
            // The 30-second timeout is scheduled on both the first and every later Show.
            Invoke("OnHide", 30);
        }
        else
        {
            loadingPanel.SetActive(true);
            Invoke("OnHide", 30);
        }
    }

    public void Hide()
    {
        if (loadingPanel != null)
        {
            if (IsInvoking("OnHide"))
            {
                CancelInvoke("OnHide");
            }
            loadingPanel.SetActive(false);
        }
    }

    private void OnHide()
    {
        if (IsInvoking("OnHide"))
        {
            CancelInvoke("OnHide");
        }
        TipsManager.Instance().OnShowTips("当前网络信号差或无法连接,请稍候再试", 3f, -300f);
        Hide();
    }
}
