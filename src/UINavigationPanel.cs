/*
 * Navigation prompt for one merchant. OnSetMerchantInfo stores the merchant's fields and shows its
 * name and distance. OnEnter punches the panel and starts a countdown that pops it about four
 * seconds later. The navigation button passes the stored fields to the Android activity's OpenAMap
 * with mode 1, then pops the panel.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using DG.Tweening;

public class UINavigationPanel : BasePanel {

    UILabel merchantInfo;

    private GameObject navigationBtn;

    AndroidJavaClass jc;
    AndroidJavaObject jo;
	// Use this for initialization

    string mechantName;
    string mechantCode;
    double positionX;
    double positionY;
    string mechantPhone;
    int redCount;
    string mechantAddress;

    private UILabel timerLabel;

    float times=0;
	/// <summary>
	/// Looks up the button, the countdown label and the Android activity; the activity object
	/// outlives the disposed class handle.
	/// </summary>
	void Start () {
        navigationBtn = transform.Find("navigationBtn").gameObject;
        UIEventListener.Get(navigationBtn).onClick = OnClickBtn; 
        timerLabel = transform.Find("timerLabel").GetComponent<UILabel>();
        using (jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
	}
    void OnClickBtn(GameObject go) {
        Debug.Log("OnNavigationBtn");


        // The record uses the same name,code,x,y,count,address: layout as the main panel's map
        // call; the phone is not part of it.
        StringBuilder sb = new StringBuilder();
        sb.Append(mechantName);
        sb.Append(",");
        sb.Append(mechantCode);
        sb.Append(",");
        sb.Append(positionX);
        sb.Append(",");
        sb.Append(positionY);
        sb.Append(",");
        sb.Append(redCount);
        sb.Append(",");
        sb.Append(mechantAddress);
        sb.Append(":");

        if (jo != null)
        {
            jo.Call("OpenAMap", sb.ToString(), 1);
            UIManager.Instance.PopPanel();
            StopCoroutine(HideNavigationWindow());
        }
        else
        {
            Debug.Log("jo is null..............................................");
        }
    }


    public void OnSetMerchantInfo(float dis, string mechantName, string mechantCode, double positionX, double positionY, string mechantPhone, int redCount, string mechantAddress) {
        // The label is looked up in OnEnter, so before the first OnEnter only the fields are
        // stored. The distance is truncated, so 153.8 shows as 153.
        if (merchantInfo) {
            merchantInfo.text = "商家名称:" + mechantName + "\n 距离:" + (int)dis + "米左右";
        }
        this.mechantName = mechantName;
        this.mechantCode = mechantCode;
        this.positionX = positionX;
        this.positionY = positionY;
        this.mechantAddress = mechantAddress;
        this.mechantPhone = mechantPhone;
        this.redCount = redCount;


    }

    void Update() {
    }
    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        this.gameObject.SetActive(true);
        merchantInfo = transform.Find("merchantLabel").GetComponent<UILabel>();

        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
        StartCoroutine(HideNavigationWindow());
    }

    IEnumerator HideNavigationWindow() {
        // Shows 3, 2, 1 and 0, one per second, then clears the label and pops the panel, about
        // four seconds after OnEnter.
        for (int i = 3; i >= 0; i--)
        {
            yield return new WaitForSeconds(1f);
            timerLabel.text = i + "";
        }
        timerLabel.text = "";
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
        this.gameObject.SetActive(false);
    }
}
