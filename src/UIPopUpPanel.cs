/*
 * Popup panel in the UIManager stack: the test button pushes UITestPanel over it and the close
 * button pops the top panel. OnEnter and OnExit only toggle the object's active state, with no
 * scale animation, and pause or resume just log.
 */
using UnityEngine;

public class UIPopUpPanel : BasePanel
{
    private GameObject closeBtn;
    private GameObject testBtn;

    void Start()
    {
        closeBtn = transform.Find("closeBtn").gameObject;
        // Both children must exist under these exact names; Find returns null otherwise and
        // reading gameObject throws.
        testBtn = transform.Find("testBtn").gameObject;
        UIEventListener.Get(testBtn).onClick = OnClickTestBtn;
        UIEventListener.Get(closeBtn).onClick = OnClickBtn;
    }
    private void OnClickTestBtn(GameObject go)
    {
        UIManager.Instance.PushPanel(UIPanelType.UITestPanel);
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
