/*
 * A popup that shows a fixed message followed by Constant.redSn. It enters with a punch-scale
 * tween and closes through UIManager.PopPanel when its close button is clicked.
 */
using UnityEngine;
using DG.Tweening;

public class UITipsMerchantRedSN : BasePanel
{
    string Msg = "兑换前请不要关闭本页面\n兑换码:";
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(this.transform.Find("closeBtn").gameObject).onClick = OnClickBtn;
    }

    void OnClickBtn(GameObject go)
    {
        UIManager.Instance.PopPanel();
    }
    // Update is called once per frame
    void Update()
    {

    }


    public override void OnEnter()
    {
        Debug.Log(this.gameObject.name + " OnEnter");
        this.gameObject.SetActive(true);
        this.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);//震动效果
        // The text is rebuilt on every OnEnter, so the current Constant.redSn appears each time
        // the panel opens; Msg ends in a line break and a prefix, so the code follows directly
        // after it.
        this.transform.Find("Label").GetComponent<UILabel>().text = Msg + Constant.redSn;//通用展示（按需求修改）
    }

    public override void OnPause()
    {
        Debug.Log(this.gameObject.name + " OnPause");
    }

    public override void OnResume()
    {
        Debug.Log(this.gameObject.name + " OnResume");
    }

    public override void OnExit()
    {
        Debug.Log(this.gameObject.name + " OnExit");
        this.gameObject.SetActive(false);
    }
}
