/*
 * Minimal panel in the UIManager stack whose only control, closeBtn, pops the top panel; entering
 * and exiting just activate and deactivate it, and the pause and resume hooks only log.
 */
using UnityEngine;

public class UITestPanel : BasePanel
{
    private GameObject closeBtn;

    void Start()
    {
        closeBtn = transform.Find("closeBtn").gameObject;
        UIEventListener.Get(closeBtn).onClick = OnClickBtn;
    }
    private void OnClickBtn(GameObject go)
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
