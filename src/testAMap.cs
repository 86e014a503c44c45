/*
 * Bridges to the Android activity. Start takes the current activity from UnityPlayer, and an
 * on-screen button calls its OpenAMap method. testSendActivity passes a rising counter to sendMsg,
 * and LocationInfo logs strings that arrive from the Java side.
 */
using UnityEngine;

public class testAMap : MonoBehaviour {
    #region 唤起高德地图简单实现
    private AndroidJavaObject jo;
    private AndroidJavaClass jc;
    void Start()
    {
        // AndroidJavaClass needs the Android player, so on other platforms these lookups fail and
        // the button calls cannot work.
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }
    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height /2, 200, 100), "高德地图"))
        {
            jo.Call("OpenAMap");
        }
    }

    int i;
    public void testSendActivity()
    {
        // The counter starts at 0, so the first call sends 1 and each call after that sends one
        // more.
        i++;
        jo.Call("sendMsg", i);
    }

    /// <summary>
    /// 获取的定位信息
    /// </summary>
    /// <param name="info">Info.</param>
    public void LocationInfo(string info){
        Debug.Log ("unity 接收android数据:"+info);
    }
    #endregion
}
