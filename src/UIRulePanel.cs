/*
 * Holds no data logic. Its close button calls UIManager.PopPanel, and it is opened from
 * UIUserMemberPanel's rule button. The overrides only log, and OnEnter replays the scale punch
 * each time the panel opens.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 规则
/// </summary>
public class UIRulePanel : BasePanel
{
    private GameObject closeBtn;

    void Start()
    {
        closeBtn = transform.Find("closeBtn").gameObject;
        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;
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
