/*
 * Starts the Android app and routes it to login, to an update prompt or to a native map. Awake
 * takes the current Unity activity as a Java object, starts the engine, optionally seeds debug
 * login data, then runs two coroutines: one fetches a server date and one checks for an app
 * update, which shows an update panel or continues to OnLogin. State shared with other components
 * lives in static Constant fields and in PlayerPrefs, and Update polls it every frame. Update also
 * counts seconds and, every 5 seconds with none of the listed panels open, opens the native map
 * through the activity's OpenAMap call. Address, coordinate and camera requests use the same
 * activity object, so they depend on Awake having set it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class StartUp : MonoBehaviour
{
    public bool isDebug;
    /// <summary>
    /// jc is only used to read currentActivity; jo is the activity object that every later Java
    /// call goes through.
    /// </summary>
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;

    [HideInInspector]
    public GameObject uiWhitePanel;

    /// <summary>
    /// Seconds counted by Update toward the 5-second map check; resuming the app and each map
    /// opening set it back to 0.
    /// </summary>
    private float times;

    private void Awake()
    {
        // The using block disposes only the class wrapper after currentActivity has been read; jo
        // stays in use afterwards.
        using (jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        TongXing.StartEngine();

        // With isDebug on, a fixed logged-in user and a successful location are written, so
        // OnLogin takes the NewLogin branch and sendCurrentCityMerchant's location check passes
        // without device input.
        if (isDebug)
        {
            PlayerPrefs.SetString(Constant.loginSuccess, "true");
            PlayerPrefs.SetString(Constant.headImageUrl,
                "http://avatar.example/head/0");
            PlayerPrefs.SetString(Constant.nickName, "测试用户");
            PlayerPrefs.SetString(Constant.weixinOpenID, "test-openid-0000");
            Constant.currentLoaction = "浙江省绍兴市上虞区";
            Constant.isLocationSuccess = true;
        }

        // Both coroutines start in the same frame and neither waits for the other.
        StartCoroutine(getNetworkDate());
        StartCoroutine(checkUpdate());
    }

    IEnumerator getNetworkDate()
    {
        using (UnityWebRequest request =
            UnityWebRequest.Get("http://cgi.im.qq.com/cgi-bin/cgi_svrtime"))
        {
         
            yield return request.Send();

         
            // On a network error, or a reply containing "html", networkDate falls back to the
            // device's local short date, so it is set on every completed request.
            if (request.isNetworkError)
            {
                Debug.Log("NetworkError:" + request.error);
                Constant.networkDate = DateTime.Now.ToShortDateString();
            }
            else
            {
                if (request.downloadHandler.text.Contains("html"))
                {
                    // html ,micro qq closed
                    Constant.networkDate = DateTime.Now.ToShortDateString();
                }
                else
                {
                    // success get networkdate
                    Constant.networkDate = request.downloadHandler.text;
                    // These log lines parse the body with Convert.ToDateTime; a body that does not
                    // parse as a date throws here, after networkDate has already been assigned.
                    Debug.Log(Convert.ToDateTime(request.downloadHandler.text).DayOfWeek);
                    Debug.Log(Convert.ToDateTime(request.downloadHandler.text).ToShortDateString());
                }
            }
        }
    }

    public void OnLogin()
    {
        // A stored openid is reused together with the stored nickname for NewLogin; without one
        // the login panel is pushed instead.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(Constant.weixinOpenID)))
        {
            StartCoroutine(SendManager.NewLogin(PlayerPrefs.GetString(Constant.weixinOpenID),
                PlayerPrefs.GetString(Constant.nickName)));
        }
        else
        {
            openLoginPanel();
        }
    }

    IEnumerator checkUpdate()
    {
        // Waiting zero seconds moves the rest of the check to a later frame.
        yield return new WaitForSeconds(0f);


        string url = "https://www.pgyer.com/apiv2/app/check";
        WWWForm form = new WWWForm();
        form.AddField("appKey", "YOUR_PGYER_APP_KEY");

        form.AddField("buildVersion", "1.0");

        form.AddField("buildVersionNo", "1");
        form.AddField("buildBuildVersion", "1");
        form.AddField("_api_key", "YOUR_PGYER_API_KEY");
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("返回数据:" + www.text);
            JsonData json = JsonMapper.ToObject(www.text);
            if (json["code"].ToString().Equals("0"))
            {
                // Both versions are scaled by 100 before comparing, e.g. "1.2" becomes 120; any
                // difference, higher or lower, shows the update panel.
                float serverVersion = float.Parse(json["data"]["buildVersion"].ToString())*100;
                float currentVersion = float.Parse(Application.version)*100;
                // The download URL is saved before the comparison, so it is set whether or not the
                // panel appears.
                Constant.updateDownURl = json["data"]["downloadURL"].ToString();
                Debug.Log("currentVersion:" + currentVersion + " serverVersion:" + serverVersion);
                //当前版本不等于服务器的最新的版本
                if (currentVersion != serverVersion)
                {
                    GameObject go =
                        Instantiate(Resources.Load<GameObject>("UIPanel/UIUpdatePanel")) as GameObject;
                    go.transform.parent = GameObject.Find("UI Root").transform;
                    go.transform.localPosition = Vector2.zero;
                    go.transform.localScale = Vector2.one;
                }
                else
                {
                    // Every path except the update panel ends in OnLogin: equal versions, a
                    // non-zero code, or a request error.
                    FindObjectOfType<StartUp>().OnLogin();
                }
            }
            else
            {
                FindObjectOfType<StartUp>().OnLogin();
            }
        }
        else
        {
            Debug.Log("返回数据:" + www.error);
            FindObjectOfType<StartUp>().OnLogin();
        }
    }

    public void GetCurrentCityMerchant()
    {
        Debug.Log("showmapredpacketcount:" + Constant.showMapRedPacketCount);
        // A count of "0" polls sendCurrentCityMerchant every 0.1 s until it can send; any other
        // value opens the map after 0.3 s.
        if (Constant.showMapRedPacketCount == "0")
        {
            InvokeRepeating("sendCurrentCityMerchant", 0.1f, 0.1f);
        }
        else
        {
            //显示红包数量大于0 则直接进入地图
            StartCoroutine(open());
        }
    }

    IEnumerator open()
    {
        yield return new WaitForSeconds(0.3f);
        OnOpenAMap();
    }

    private void sendCurrentCityMerchant()
    {
        if (Constant.isLocationSuccess && Constant.isStartServerSuccess &&
            PlayerPrefs.GetString(Constant.loginSuccess).Equals("true"))
        {
            // Cancelling before sending limits the request to one send per GetCurrentCityMerchant
            // call.
            CancelInvoke("sendCurrentCityMerchant");
            SendManager.SendServerData(DefineServerAction.CurrentCityMerchantRedPacket, Constant.currentLoaction,
                string.Empty, string.Empty);
        }
    }

    private
        void OnApplicationPause(bool pause)
    {
        // On resume the counter restarts, so the map check fires 5 seconds after returning rather
        // than at once.
        if (!pause)
        {
            times = 0;
        }
    }

    private void enterMap()
    {
        // The map opens only when none of these ten panel types exists in the scene.
        if (FindObjectOfType<UIGuidePanel>() == null && FindObjectOfType<UIUserInfoPanel>() == null && FindObjectOfType<UISharedPanel>() == null &&
            FindObjectOfType<UIUserMoneyRedPacketPanel>() == null && FindObjectOfType<UIMerchantDataPanel>() == null &&
            FindObjectOfType<UIGamePanel>() == null && FindObjectOfType<UINearbyMerchantPanel>() == null &&
            FindObjectOfType<UIApplyMerchantPanel>() == null && FindObjectOfType<UILoginPanel>() == null && FindObjectOfType<UIMainPanel>() == null)
        {
            OnOpenAMap();
        }
    }

    // Use this for initialization
    void Start()
    {
        //the forever awake
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Debug.Log("const: " + Constant.saveSignInDate);

        // Start always shows the guide panel first; the network check after it only adds a tip and
        // returns.
        GameObject go =
            Instantiate(Resources.Load<GameObject>("UIPanel/UIGuidePanel")) as GameObject;
        go.transform.parent = GameObject.Find("UI Root").transform;
        go.transform.localPosition = Vector2.zero;
        go.transform.localScale = Vector3.one;
        if (!Util.NetAvailable)
        {
            TipsManager.Instance().OnShowTips("未设置网络，请打开网络再试", 5f, -300f);
            return;
        }
    }

    public void GetUserInfo()
    {
        StartCoroutine(SendManager.GetUserInfo(PlayerPrefs.GetString(Constant.weixinOpenID)));
    }

    public void OnOpenAMap(int isSelectCoordinate = 0)
    {
        times = 0;
        // AR camera rendering is switched off before the native map is opened.
        FindObjectOfType<EasyAR.ARCameraBehaviour>().RenderReality = false;
        Debug.Log("OnOpenAMap");
        TipsManager.Instance().Hide();
        StringBuilder s = new StringBuilder();
        // One record per merchant with redCount above 0: five comma-terminated fields and a name
        // ending in ':', e.g. "120.1,30.2,3,id,1,Shop:".
        for (int i = 0; i < Constant._merchantRedPacketList.Count; i++)
        {
            if (Constant._merchantRedPacketList[i].redCount > 0)
            {
                s.Append(Constant._merchantRedPacketList[i].positionX + ",");
                s.Append(Constant._merchantRedPacketList[i].positionY + ",");
                s.Append(Constant._merchantRedPacketList[i].redCount + ",");
                s.Append(Constant._merchantRedPacketList[i].merchantUnionID + ",");
                s.Append(Constant._merchantRedPacketList[i].MerchantOrUser + ",");
                s.Append(Constant._merchantRedPacketList[i].merchantName + ":");
            }
        }

        //if faliled to select coordinate dont open anchor view
        if (isSelectCoordinate == 0)
        {
            // With isSelectCoordinate 0 this pops once if the stack is not empty, then pops again
            // after hiding the loading panel; any other value shows the transparent background
            // instead.
            if (UIManager.Instance.getStackCount() != 0)
            {
                UIManager.Instance.PopPanel();
            }
        
            UILoadingPanel.Init.Hide();
            UIManager.Instance.PopPanel();
        }
        else
        {
            //暂时显示合黑幕
            Constant.ShowTransparentBG();
        }
        if (jo != null)
        {
            // Arguments go to OpenAMap in this order: the record string, 0, merchantDis, then the
            // selection flag.
            jo.Call("OpenAMap", s.ToString(), 0, Constant.merchantDis, isSelectCoordinate);
        }
        else
        {
            Debug.Log("jo is null..............................................");
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        times += Time.deltaTime;
        if (times > 5)
        {
            times = 0;
            enterMap();
        }
        // The flag is cleared at once so that this block runs once per load; it leads to the main
        // UI through the guide panel when one exists, otherwise it opens the map.
        if (Constant.isLoadCurrentCityMerchantRedPacket && FindObjectOfType<UIMainPanel>() == null)
        {
            Constant.isLoadCurrentCityMerchantRedPacket = false;
            //当前城市商户列表加载成功
            UIGuidePanel _panel = FindObjectOfType<UIGuidePanel>();
            if (_panel != null)
            {
                _panel.enterUIMain();
            }
            else
            {
                OnOpenAMap();
            }
        }
    }

    public void ShowOrHideWhitePanel(bool isShow)
    {
        if (uiWhitePanel != null)
        {
            uiWhitePanel.SetActive(isShow);
        }
    }

    private void openLoginPanel()
    {
        // During app store audit the normal login panel is used only when the WeChat client is
        // valid; otherwise the audit login panel is pushed.
        if (Constant.isAppstoreAudit)
        {
            if (FindObjectOfType<cn.sharesdk.unity3d.ShareSDK>().IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat))
            {
                UIManager.Instance.PushPanel(UIPanelType.UILoginPanel);
            }
            else
            {
                UIManager.Instance.PushPanel(UIPanelType.UIAppStoreAuditLoginPanel);
            }
        }
        else
        {
            UIManager.Instance.PushPanel(UIPanelType.UILoginPanel);
        }
    }

    [Serializable]
    private class savaMerchantInfo
    {
        public string merchantID;
        public string positionX;
        public string positionY;
    }

    public string GetAddress()
    {
        string currentAddress = string.Empty;
        // A coordinate address already chosen in Constant takes precedence over the address the
        // activity reports.
        if (!string.IsNullOrEmpty(Constant.selectCoordinateAddress))
        {
            return Constant.selectCoordinateAddress;
        }
            
        currentAddress = jo.Call<string>("GetAddress");
        return currentAddress;
    }

    public string GetCoordinate()
    {
        
        string currentCoordinate = string.Empty;
        if (!string.IsNullOrEmpty(Constant.selectCoordinate))
        {
            // As in GetAddress, a coordinate already chosen in Constant is returned before the
            // activity is asked.
            return Constant.selectCoordinate;
        }
        currentCoordinate = jo.Call<string>("GetCoordinate");
        return currentCoordinate;
    }

    public void OpenCamera(string picType,string openType)
    {
        // Both strings are passed unchanged to the activity's OpenCamera.
        jo.Call("OpenCamera",picType,openType);
    }
}
