/*
 * Help popup for the panel stack: entering shows it with a short punch-scale animation and wires
 * its close button, and closing pops it from UIManager.
 */
using UnityEngine;
using DG.Tweening;

public class UIHelpPanel : BasePanel
{

    private GameObject closeBtn;

    void Start()
    {
       
    }
    void Update()
    {
    }
    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        gameObject.SetActive(true);
        // The close button is looked up and rewired on every entry. The = assignment replaces any
        // earlier handler, so callbacks do not pile up.
        closeBtn = transform.Find("closeBtn").gameObject;
        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;
        // Punches the scale by 0.1 for 0.5 s with 10 vibrations.
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10);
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
