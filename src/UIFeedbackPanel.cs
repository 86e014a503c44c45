/*
 * Feedback panel in the UIManager stack: OnEnter activates it with a punch-scale bounce, its close
 * button pops the top panel, and OnExit hides it.
 */
using UnityEngine;
using DG.Tweening;

public class UIFeedbackPanel : BasePanel
{
    private GameObject closeBtn;

    void Start()
    {
        UIEventListener.Get(transform.Find("closeBtn").gameObject).onClick = OnClick;
    }

    private void OnClick(GameObject go)
    {
        UIManager.Instance.PopPanel();
    }

    void Update()
    {
       
    }

    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        this.gameObject.SetActive(true);
        // The punch adds up to 0.1 of the scale over 0.5 seconds with 10 vibrations, then settles
        // back to the starting size.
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
        this.gameObject.SetActive(false);
    }
}
