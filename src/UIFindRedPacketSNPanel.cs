/*
 * Shows the redSn, Instruction and status of the first entry in
 * Constant._InquireMerchantRedPacketList in a popup that follows BasePanel's OnEnter/OnExit
 * lifecycle. OnEnter activates the object, plays a punch-scale tween, then finds the labels and
 * background by child path and fills them in. OnExit clears the labels and hides the object.
 * Clicking the background pops the panel through UIManager.
 */
using UnityEngine;
using DG.Tweening;

public class UIFindRedPacketSNPanel : BasePanel
{
    UILabel redid;
    UILabel details;
    UILabel status;
    GameObject bg;

    // Use this for initialization
    void Start()
    {
        // Relies on SetData having already set bg: OnEnter activates the object and calls SetData
        // in one pass, and Unity runs Start only afterwards, before the first Update.
        UIEventListener.Get(bg).onClick = OnClickBG;
    }
    void OnClickExchangeBtn(GameObject go)
    {

    }

    void OnClickBG(GameObject go)
    {
        UIManager.Instance.PopPanel();
    }

    public void SetData()
    {
        redid = this.transform.Find("InquireRedPacketItem/redsn").GetComponent<UILabel>();
        details = this.transform.Find("InquireRedPacketItem/instruction").GetComponent<UILabel>();
        status = this.transform.Find("InquireRedPacketItem/status").GetComponent<UILabel>();
        bg = this.transform.Find("bg").gameObject;

        //获得数据
        redid.text = Constant._InquireMerchantRedPacketList[0].redSn;
        details.text = Constant._InquireMerchantRedPacketList[0].Instruction;
        status.text = Constant._InquireMerchantRedPacketList[0].status;
    }

    void ClearData()
    {
        redid.text = string.Empty;
        details.text = string.Empty;
        status.text = string.Empty;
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

        SetData();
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
        ClearData();
        this.gameObject.SetActive(false);
    }
}
