/*
 * Result popup for a caught red packet. OnEnter looks up its child objects and fills the labels
 * from Constant.currentRedPacketInfo, and Show switches between the success and failure layouts.
 * Closing respawns a red packet through RandomRedPacket before popping the panel, and exit clears
 * the shared packet info.
 */
using UnityEngine;
using DG.Tweening;

public class UIShowRedPacketPanel : BasePanel
{
    private UILabel redpacketLabel;
    private UILabel codeLabel;

    private GameObject cancelBtn;
    private GameObject gongxiTitle;//恭喜获得标题
    private GameObject shibaTitle;//失败标题
    private GameObject infoPanel;//红包信息
    // Use this for initialization
    void Start()
    {
        // Depends on cancelBtn having been found in OnEnter before Start runs.
        UIEventListener.Get(cancelBtn).onClick = OnClickCanel;
    }
    void OnClickCanel(GameObject go)
    {
        // A new red packet is generated before the popup closes, so the hunt can go on.
        FindObjectOfType<RandomRedPacket>().CreateHongBao();
        UIManager.Instance.PopPanel();
    }
    public void ShowInfo(string redpacketarg = "", string codearg = "")
    {
        // Only isMoney decides the text: 1 shows the cash amount in yuan; any other value shows
        // the coupon instruction. Both propCount branches write the same text.
        if (Constant.currentRedPacketInfo.isMoney == 1)//是现金
        {
            if (Constant.currentRedPacketInfo.propCount.Equals("0"))//有没有奖励
            {
                redpacketLabel.text = "现金红包:" + redpacketarg + "元";
            }
            else
            {
                redpacketLabel.text = "现金红包:" + redpacketarg + "元";
            }
        }
        else
        {
            if (Constant.currentRedPacketInfo.propCount.Equals("0"))
            {
                redpacketLabel.text = "优惠卷:" + Constant.currentRedPacketInfo.instruction;
            }
            else
            {
                redpacketLabel.text = "优惠卷:" + Constant.currentRedPacketInfo.instruction;
            }
        }

        // Called with defaults, the code label becomes just the prefix.
        codeLabel.text = "领取码:" + codearg;
    }
    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        gameObject.SetActive(true);
        infoPanel = transform.Find("info").gameObject;
        redpacketLabel = infoPanel.transform.Find("redpacketLabel").GetComponent<UILabel>();
        codeLabel = infoPanel.transform.Find("codeLabel").GetComponent<UILabel>();
        cancelBtn = transform.Find("closeBtn").gameObject;
        gongxiTitle = transform.Find("gongxititle").gameObject;
        shibaTitle = transform.Find("shibatitle").gameObject;
        // Needs Constant.currentRedPacketInfo to be non-null here, because ShowInfo reads its
        // fields.
        ShowInfo(Constant.currentRedPacketInfo.redMoney, Constant.currentRedPacketInfo.redSn);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10);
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
        // Resets the code label and the cash label. currentRedPacketInfo is still read here, so it
        // is nulled only afterwards.
        ShowInfo();
        Constant.currentRedPacketInfo = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses objects found in OnEnter, so it must be called after the panel has been entered. true
    /// shows the success title and info; false shows only the failure title.
    /// </summary>
    public void Show(bool gongxiOrShiba = true)
    {
        if (gongxiOrShiba)
        {
            gongxiTitle.SetActive(true);
            shibaTitle.SetActive(false);
            infoPanel.SetActive(true);
        }
        else
        {
            gongxiTitle.SetActive(false);
            shibaTitle.SetActive(true);
            infoPanel.SetActive(false);
        }

    }
}
