/*
 * A dismissible panel whose close button pops it off the UIManager stack; entering activates it
 * with a punch-scale tween, exiting deactivates it, and pause or resume only log.
 */
using DG.Tweening;
using UnityEngine;

public class UIAboutPanel : BasePanel
{

    GameObject closeBtn;
    void Start()
    {
        UIEventListener.Get(transform.Find("closeBtn").gameObject).onClick = OnClick;
     
    }
    void OnClick(GameObject go)
    {
        UIManager.Instance.PopPanel();

    }
    void Update()
    {

    }

    public override void OnEnter()
    {
       Debug.Log(gameObject.name + " OnEnter");
        gameObject.SetActive(true);
        // Punches the scale by 10% over 0.5 s with 10 vibrations.
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f);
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
