/*
 * Drives the main screen: on Start it caches its buttons, sends every click to one dispatcher, and
 * starts polling loops with InvokeRepeating. Each loop cancels itself once a flag in the shared
 * Constant class is set. The loops chain together the server connection, login, the player's own
 * red packets, the current city's merchant red packets and an update check. Requests go out
 * through SendManager and their results are read back from Constant lists. OnEnter and OnExit
 * start and stop the timed displays: merchant red packets that pop up at random spots, and a
 * scrolling banner of other players' claims.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using System.Text;
using System;

public class UIMainPanel : BasePanel {


    private GameObject userInfoBtn;

    private GameObject mapBtn;

    private GameObject scanBtn;

    private UIScrollView userRedPacketSV;

    private Transform userRedPacketParent;

    /// <summary>
    /// Next entry of Constant._allUserGetRedPacket to show in the banner; it wraps back to 0 once
    /// it passes the end of the list.
    /// </summary>
    private int allUserGetRedPacketIndex;

    private GameObject taskBtn;

    private GameObject tryBtn;

    private GameObject signinBtn;

    private GameObject shareBtn;

    /// <summary>
    /// True while the sign-in and share buttons are slid out; the task button opens or folds them
    /// depending on this value.
    /// </summary>
    private bool isPopupTask = false;

    private GameObject mainBG;

    private GameObject helpBtn;



    /// <summary>
    /// Android activity handle set in Start and used for the map call; OnOpenAMap calls into jo
    /// only when it is not null.
    /// </summary>
    AndroidJavaClass jc;
    AndroidJavaObject jo;

    private List<int> _saveIndex = new List<int>();

    //读取随机数
    private int RecordRandomNumber = 0;

    /// <summary>
    /// Position in Constant._merchantRedPacketList of the next merchant red packet to pop up; it
    /// wraps to 0 the same way allUserGetRedPacketIndex does.
    /// </summary>
    int index = 0;

    bool isPublicRedPacket = false;

    // Use this for initialization
    void Start () {
        // The using block disposes the UnityPlayer class handle, while the activity object kept in
        // jo outlives it for the later map calls.
        using (jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep; //一直保持屏幕常亮
		userInfoBtn=transform.Find("Anchor_Bottom/userInfoBtn").gameObject;
		mapBtn=transform.Find("Anchor_Bottom/mapBtn").gameObject;
		scanBtn=transform.Find("Anchor_Bottom/scanBtn").gameObject;

		// Searches the whole scene for the first UIScrollView, rather than looking among this
		// panel's children.
		userRedPacketSV=FindObjectOfType<UIScrollView>();
		userRedPacketParent=transform.Find("Anchor_top/Scroll View");

		taskBtn=transform.Find("Anchor_Bottom/taskBtn").gameObject;

		mainBG=transform.Find("BG").gameObject;

		// The share button is nested under the sign-in button, which is nested under the task
		// button, so their slide-out positions are local to each parent.
		signinBtn=taskBtn.transform.Find("signinBtn").gameObject;
		shareBtn=signinBtn.transform.Find("shareBtn").gameObject;


		transform.Find("Anchor_topleft/version").GetComponent<UILabel>().text="V"+Application.version;

		tryBtn=transform.Find("Anchor_Bottom/tryBtn").gameObject;

        helpBtn = transform.Find("Anchor_topright/helpBtn").gameObject;

        UIEventListener.Get(userInfoBtn).onClick=OnClickBtn;
		UIEventListener.Get(mapBtn).onClick=OnClickBtn;
		UIEventListener.Get(scanBtn).onClick=OnClickBtn;
		UIEventListener.Get(taskBtn).onClick=OnClickBtn;
		UIEventListener.Get(tryBtn).onClick=OnClickBtn;
		UIEventListener.Get(mainBG).onClick=OnClickBtn;
        UIEventListener.Get(helpBtn).onClick = OnClickBtn;

        // The description panel is shown whenever nothing is stored under Constant.fristEnter, and
        // it is placed beside this panel under the same parent.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(Constant.fristEnter)))
        {
            GameObject description = Instantiate(Resources.Load<GameObject>("UIPanel/UIDescriptionPanel")) as GameObject;
            description.transform.parent = transform.parent;
            description.transform.localPosition = Vector3.zero;
            description.transform.localScale = Vector3.one;
        }

        

        // Fills the ten pop-up slots that ShowMerchantRedPacket picks from; each call appends
        // another ten.
        InitRedPacketPosition();
        // The server check runs each second from one second on. Until the server is connected,
        // SendServer starts the engine instead.
        InvokeRepeating("SendServer",1f,1f);

        
	
		// Runs the update check alongside the polling loops.
		StartCoroutine(checkUpdate());


        // Polls the login flag each second; once the flag is set, the player's props and red
        // packets are requested a single time.
        InvokeRepeating("OnLoginSuccess", 1, 1);
    
    }

    /// <summary>
    /// 当玩家成功登陆后发送请求
    /// </summary>
    private void OnLoginSuccess() {
        // The flag is stored as the string "true"; any other value, including a missing key, keeps
        // the poll running.
        if (PlayerPrefs.GetString(Constant.loginSuccess).Equals("true")) {
            // Cancelled before the requests are sent, so they go out only once.
            CancelInvoke("OnLoginSuccess");
            //请求玩家道具
            SendManager.SendServerData(DefineServerAction.UserProps, PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
            StartCoroutine(getUserAllRedPacket());
        }
    }

    /// <summary>
    /// 获取用户发送红包数据
    /// </summary>
    /// <returns></returns>
    IEnumerator getUserAllRedPacket()
    {
        // Waits a second after the props request before asking for the player's red packets, then
        // polls every two seconds for the reply.
        yield return new WaitForSeconds(1f);
        SendManager.SendServerData(DefineServerAction.GetUserReds, PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
        InvokeRepeating("AddRedPacket", 1, 2);
    }

    /// <summary>
    /// 添加红包
    /// </summary>
    private void AddRedPacket() {
        // Waits until Constant.isLoadGetUserRedPacketFinish is set; the flag is reset below so
        // that a later load can be detected again.
        if (!Constant.isLoadGetUserRedPacketFinish) {
            return;
        }
        UILoadingPanel.Init.Hide();
        CancelInvoke("AddRedPacket");
        int count = 0;
        Constant.isLoadGetUserRedPacketFinish = false;
        // Counts unused packets (recivierState 1) that expire today or within three days.
        for (int i = 0; i < Constant._GetUserRedPacket.Count; i++) {
            if(int.Parse(Constant._GetUserRedPacket[i].recivierState)==1){ //未使用的红包
                DateTime useDate = Convert.ToDateTime(Constant._GetUserRedPacket[i].useDate);
                // The right side is today at midnight, so the result is 0 only when useDate is
                // exactly midnight today, negative for any earlier time and positive for any later
                // one.
                int index =DateTime.Compare(useDate, DateTime.Parse(DateTime.Now.ToShortDateString()));
                
                if(index == 0){ //表示是今天过期
                    count++;

                }else if(index>0){ //未过期
                    // Days truncates toward zero. A useDate 3 days 20 hours ahead gives 3 and is
                    // counted; 4 days 1 hour ahead gives 4 and is not. A time later today gives 0
                    // and is counted.
                    int day = Math.Abs((useDate - DateTime.Now).Days); //天数差

                    if(day <= 3) {//三天以内的红包
                        count++;
                    }                  
                }
                
            }
        }
        // The tips popup appears only when at least one packet qualifies, and its label shows the
        // count.
        if (count > 0) {
            GameObject tips = Instantiate(Resources.Load<GameObject>("UIPanel/UIExpiredTipsPanel")) as GameObject;
            tips.transform.parent = GameObject.Find("UI Root").transform ;
            tips.transform.localPosition = Vector3.zero;
            tips.transform.localScale = Vector3.one;
            tips.transform.Find("tipsLabel").GetComponent<UILabel>().text = "您有" + count + "个红包即将过期";
            UIEventListener.Get(tips.transform.Find("lookBtn").gameObject).onClick = OnClickExpiredLookBtn;
            UIEventListener.Get(tips.transform.Find("closeBtn").gameObject).onClick = OnClickExpiredCloseBtn;

        }
    }

    /// <summary>
    /// 点击稍后查看按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClickExpiredCloseBtn(GameObject go) {
        // The button's parent is the tips popup root, so this closes the whole popup.
        Destroy(go.transform.parent.gameObject);
    }

    /// <summary>
    /// 点击立即查看按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClickExpiredLookBtn(GameObject go) {
        // Opens the user info panel and then closes the tips popup.
        UIManager.Instance.PushPanel(UIPanelType.UIUserInfoPanel); //进入用户信息面板
        Destroy(go.transform.parent.gameObject);
    }


    /// <summary>
    /// 显示别的玩家最近领取过的玩家
    /// </summary>
    private void InitShowAllUserRedPacket()
    {
        // Nothing is shown until the list of other players' claims has entries.
        if (Constant._allUserGetRedPacket.Count == 0) {
            return;
        }
        if (allUserGetRedPacketIndex > Constant._allUserGetRedPacket.Count - 1)
        {
            allUserGetRedPacketIndex = 0;
        }
        GameObject allUserGetRedPacketPanel = Instantiate(Resources.Load<GameObject>("UIPanel/UserRedPacketInfo")) as GameObject;
        allUserGetRedPacketPanel.transform.parent = userRedPacketParent;
        // Each banner starts at x 1000 and moves linearly to -1000 over 15 seconds. A new banner
        // is added every 6 seconds, so up to three can be on screen at once.
        allUserGetRedPacketPanel.transform.localPosition = new Vector3(1000, -50, 0);
        allUserGetRedPacketPanel.transform.localScale = Vector3.one;
        // The label uses NGUI color markup: each [RRGGBB] tag colors the text that follows it, up
        // to the next [-].
        allUserGetRedPacketPanel.GetComponent<UILabel>().text = "恭喜[0000FF]" + Constant._allUserGetRedPacket[allUserGetRedPacketIndex].NickName + "[-]领取[FF04A6]" + Constant._allUserGetRedPacket[allUserGetRedPacketIndex].redMoney + "元现金红包[-]";
        allUserGetRedPacketPanel.transform.DOLocalMoveX(-1000, 15).SetEase(Ease.Linear).OnComplete(() =>
        {
            OnUserRedPacektMoveComplete(allUserGetRedPacketPanel);
        });
        // Advanced after each use; with three entries the order is 0, 1, 2, and then the check
        // above resets it to 0.
        allUserGetRedPacketIndex++;
    }

    private void OnUserRedPacektMoveComplete(GameObject go) {
        Destroy(go);
        go = null;
    }

    /// <summary>
    /// 出示开始页面，至少请求服务器一次
    /// </summary>
    private void SendServer() {
        if (Constant.isStartServerSuccess){ //服务器已经连接
            UILoadingPanel.Init.Hide();
            CancelInvoke("SendServer");
            // Asks for other players' recent claims once the connection is up; the banner stays
            // empty until Constant._allUserGetRedPacket has entries.
            SendManager.SendServerData(DefineServerAction.AllUserGetRedPacket, string.Empty, string.Empty, string.Empty); //请求所有用户最近领取的红包信息

            if (!Constant.isLocationSuccess) {
                TipsManager.Instance().OnShowTips("正在定位.....");
            }

        }
        else {
            OnStartUpServer(Constant.isStartServerSuccess);
        }
    }

    /// <summary>
    /// 发送当前城市请求
    /// </summary>
    private void sendCurrentCityMerchant()
    {
        // Polled every 0.1 seconds from OnEnter. The city request needs both a location and a
        // connection; it is sent once, and then the poll cancels itself.
        if (Constant.isLocationSuccess && Constant.isStartServerSuccess){ //定位成功且服务器已经连接
            CancelInvoke("sendCurrentCityMerchant");

            SendManager.SendServerData(DefineServerAction.CurrentCityMerchantRedPacket, Constant.currentLoaction, string.Empty, string.Empty);

        }

    }


    /// <summary>
    /// Posts the app and build fields to an update-check service, and shows the update panel when
    /// the returned build version differs from Application.version.
    /// </summary>
    IEnumerator checkUpdate()
    {
        yield return new WaitForSeconds(0f);

        string url = " https://www.pgyer.com/apiv2/app/check";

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

            var info = JsonMapper.ToObject(www.text);

            // A code of "0" means success. Any other code, or a transport error, only logs and
            // leaves the screen unchanged.
            if (info["code"].ToString().Equals("0"))
            {

                // Both versions are scaled by 100 before comparing, so "1.2" becomes 120. Any
                // difference, older or newer, shows the update panel.
                float servervserion = float.Parse(info["data"]["buildVersion"].ToString()) * 100;
                float currentVserion = float.Parse(Application.version) * 100;

                // The download address is stored before the comparison, so it is kept whether or
                // not the panel is shown.
                Constant.updateDownURl = info["data"]["downloadURL"].ToString();
                Debug.Log("currentVersion:" + currentVserion + " serverVersion:" + servervserion);

                if (currentVserion != servervserion)
                {
                    GameObject updatePanel = GameObject.Instantiate(Resources.Load<GameObject>("UIPanel/UIUpdatePanel")) as GameObject;
                    updatePanel.transform.parent = transform;
                    updatePanel.transform.localPosition = Vector2.zero;
                    updatePanel.transform.localScale = Vector2.one;
                }

            }
        }
        else {
            Debug.Log("返回数据:" + www.error);
        }
    }

    /// <summary>
    /// Ten local positions under the redpacket node. ShowMerchantRedPacket draws an index from 0 to
    /// 9, so this list must hold at least ten entries.
    /// </summary>
    private void InitRedPacketPosition() {
        Constant._MerchantRedPacketPosition.Add(new Vector2(-93, 188));
        Constant._MerchantRedPacketPosition.Add(new Vector2(107, 190));
        Constant._MerchantRedPacketPosition.Add(new Vector2(-24, -161));

        Constant._MerchantRedPacketPosition.Add(new Vector2(132, -123));
        Constant._MerchantRedPacketPosition.Add(new Vector2(150, 18));
        Constant._MerchantRedPacketPosition.Add(new Vector2(16, 93));

        Constant._MerchantRedPacketPosition.Add(new Vector2(-127, 18));
        Constant._MerchantRedPacketPosition.Add(new Vector2(-195, 93));
        Constant._MerchantRedPacketPosition.Add(new Vector2(-181,-112));

        Constant._MerchantRedPacketPosition.Add(new Vector2(-24,-59));
    
    }
    



    private void ShowMerchantRedPacket() {

        // When Constant.isHideUILoadingPanel is set, the loading panel is hidden and the flag is
        // cleared, so this happens once per request.
        if (Constant.isHideUILoadingPanel) {
            Constant.isHideUILoadingPanel = false;
            UILoadingPanel.Init.Hide();
        }
        
        // Nothing pops up until the current city's merchant list has loaded.
        if (!Constant.isLoadCurrentCityMerchantRedPacket) {
            return;
        }
        
        // An empty list or an inactive panel shows the "all claimed" tip every two seconds
        // instead.
        if (Constant._merchantRedPacketList.Count == 0 || !gameObject.activeSelf)
        {
            TipsManager.Instance().OnShowTips("当前城市,红包已抢完.......");
            return;
        }
        if (index > Constant._merchantRedPacketList.Count - 1)
        {
            index = 0;
        }


        // Random.Range with int arguments excludes the upper bound, so number is 0 to 9, one of
        // the ten slots from InitRedPacketPosition.
        int number = UnityEngine.Random.Range(0, 10);


        if (_saveIndex.Count <= 3)
        {

            for (int i = 0; i < _saveIndex.Count; i++)
            {
                if (_saveIndex[i] == number) break;
            }
        }
        RecordRandomNumber = number;
        Vector2 v = Constant._MerchantRedPacketPosition[number];

        // Each pop-up carries its merchant's data and removes itself about 4.5 seconds later. A
        // new one is added every two seconds, so two or three can be visible at once.
        GameObject merchantNode = Instantiate(Resources.Load<GameObject>("UIPanel/MerchantRedPacket/UIMerchantRedPacketPanel")) as GameObject;
        merchantNode.GetComponent<UIMerchantRedPacketPanel>().Recivier_MerchantRedPacketData = Constant._merchantRedPacketList[index];
        merchantNode.transform.parent = transform.Find("redpacket");
        merchantNode.transform.localPosition = v;
        merchantNode.transform.localScale = Vector3.one;
        // Merchants are cycled in order while the slot is chosen at random.
        index++;
       
        _saveIndex.Remove(0);
    }

    /// <summary>
    /// 打开登陆界面
    /// </summary>
    private void openLoginPanel() {
        // The App Store review flag selects a separate login panel.
        if (Constant.isAppstoreAudit)
        {
            UIManager.Instance.PushPanel(UIPanelType.UIAppStoreAuditLoginPanel);
        }
        else {
            UIManager.Instance.PushPanel(UIPanelType.UILoginPanel);
        }
    }
    


    private void OnClickBtn(GameObject go)
    {
        // Dispatch is by GameObject name, so the scene objects must keep these exact names. A
        // click on the background only folds the task buttons away.
        switch (go.name) {
            case "userInfoBtn":
                OnHideTask();
                // Most buttons follow the same gate: with no login the login panel opens, with no
                // network a tip is shown, and otherwise the target opens.
                if (PlayerPrefs.GetString(Constant.loginSuccess).Equals("true"))
                {
                    if (Constant.NetWorkState())
                    {
                        UIManager.Instance.PushPanel(UIPanelType.UIUserInfoPanel);

                    }
                    else {
                        TipsManager.Instance().OnShowTips("请打开网络后再试");
                    }

                }
                else {
                    openLoginPanel();
                }
                break;
            case "mapBtn":
                OnHideTask();
                if (PlayerPrefs.GetString(Constant.loginSuccess).Equals("true"))
                {
                    if (Constant.NetWorkState())
                    {
                        OnOpenAMap();   
                    }
                    else {
                        TipsManager.Instance().OnShowTips("请打开网络后再试");
                    }
                }
                else
                {
                    openLoginPanel();
                }
                break;
            case "scanBtn":
                OnHideTask();
                if (PlayerPrefs.GetString(Constant.loginSuccess).Equals("true"))
                {
                    if (Constant.NetWorkState())
                    {
                        // Under the review flag, scanning goes straight to the game panel's scan
                        // view instead of the nearby merchant list.
                        if (Constant.isAppstoreAudit)
                        {
                            UILoadingPanel.Init.Hide();
                            UIManager.Instance.PopPanel();
                            UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
                            GameObject.FindObjectOfType<UIGamePanel>().ShowScanCodePanel(false);
                        }
                        else
                        {
                            UIManager.Instance.PushPanel(UIPanelType.UINearbyMerchantPanel);
                        }

                    }
                    else {
                        TipsManager.Instance().OnShowTips("请打开网络后再试");
                    }

                }
                else {
                    openLoginPanel();
                }
                break;
            case "taskBtn":
                if (PlayerPrefs.GetString(Constant.loginSuccess).Equals("true"))
                {
                    if (!Constant.NetWorkState()){
                        TipsManager.Instance().OnShowTips("请打开网络后再试");
                        return;
                    }
                    // Opens the sign-in and share buttons, or folds them if they are already out.
                    if (isPopupTask)
                    {
                        OnHideTask();
                    }
                    else {
                        isPopupTask = true;
                        OnOpenTask(go);
                    }
                }
                else {
                    openLoginPanel();
                }
                break;
            case "tryBtn":
                if (PlayerPrefs.GetString(Constant.loginSuccess).Equals("true"))
                {
                    if (!Constant.NetWorkState())
                    {
                        TipsManager.Instance().OnShowTips("请打开网络后再试");
                        return;
                    }
                    OnHideTask();
                    
                    // Both polls run each second. The first sends the per-merchant request once
                    // the city list has loaded. The second switches to the game panel once that
                    // request's data has loaded.
                    InvokeRepeating("OnLoadIncMerchantRedPacket", 1f, 1f);
                    InvokeRepeating("OnLoadIncMerchantRedPacketFinish", 1f, 1f);
                    if (string.IsNullOrEmpty(Constant.currentLoaction))
                    {
                        TipsManager.Instance().OnShowTips("定位失败,请检测是否开启GPS或重新打开软件");
                        return;
                    }

                    // Requests the city's merchant packets for Constant.currentLoaction; the two
                    // polls above pick up the replies.
                    SendManager.SendServerData(DefineServerAction.IncCurrentCityMerchantRedPacket, Constant.currentLoaction, string.Empty, string.Empty);
                    

                    
                }
                else {
                    openLoginPanel();
                }
                break;
            case "BG":
                OnHideTask();
                break;
            case "helpBtn":
                // Opens a fixed help article in the system browser.
                Application.OpenURL("https://mp.weixin.qq.com/s/sHwGD9BH-8-t2tPRz6ik1A");
                break;
            default:
                break;
        }
    
    
    }

    /// <summary>
    /// 等待体验红包加载完成
    /// </summary>
    private void OnLoadIncMerchantRedPacketFinish() {

        // Clears the finished flag for the next request, trims the data to nearby merchants and
        // sets the shared loading flags. It then replaces this panel with the game panel's scan
        // view.
        if (Constant.isLoadIncMerchantRedPacketFinish)
        {
            CancelInvoke("OnLoadIncMerchantRedPacketFinish");
            Constant.isLoadIncMerchantRedPacketFinish = false;
            Constant.isPublicRedPacket = true;
            
            DistanceMerchant();
            Constant.isLoadCurrentMerchantRedPacketInfo = true;
            Constant.isLoadCurrentCityMerchantRedPacket = false;
            UILoadingPanel.Init.Hide();
            UIManager.Instance.PopPanel();
            UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
            GameObject.FindObjectOfType<UIGamePanel>().ShowScanCodePanel(false);
        }
    
    }



    private void DistanceMerchant() { //距离
        // Keeps only entries whose Constant.GetLocationDistance result is under 5000; with
        // distances 1200 and 7000, only the first entry stays.
        List<MerchantRedsInfo> dataList = new List<MerchantRedsInfo>();
        dataList.Clear();
        for (int i = 0; i < Constant._merchantRedPacketdInfo.Count; i++)
        {
            float getDistance = Constant.GetLocationDistance(Constant._merchantRedPacketdInfo[i].positionx, Constant._merchantRedPacketdInfo[i].positiony);

            if (getDistance < 5000)
            {
                dataList.Add(Constant._merchantRedPacketdInfo[i]);
            }
            else
            {
                continue;
            }
        }
        // The old list object is emptied before the field is pointed at the new one, so anything
        // still holding the old reference sees an empty list.
        Constant._merchantRedPacketdInfo.Clear();
        Constant._merchantRedPacketdInfo = dataList;

        Debug.Log("IncMerchantRedPacket Count:" + Constant._merchantRedPacketdInfo.Count);
    }

    private void OnLoadIncMerchantRedPacket() {
        // Once the city list has loaded, shows the loading panel and sends the per-merchant
        // request once.
        if (Constant.isLoadIncCurrentCityMerchantRedPacket)
        {
            UILoadingPanel.Init.Show();
            CancelInvoke("OnLoadIncMerchantRedPacket");
            StartCoroutine(OnSendIncCurrentMerchantReds());
        }
    }

    IEnumerator OnSendIncCurrentMerchantReds() {
        int redpacketCount = Constant._IncCurrentCityMerchantRedPacketList.Count;
        // With no merchants in the city there is nothing to request, so the game panel opens at
        // once; otherwise the first merchant's phone keys the request.
        if (redpacketCount != 0)
        {
            SendManager.SendServerData(DefineServerAction.IncGetCurrentMerchantReds, Constant._IncCurrentCityMerchantRedPacketList[0].merchantPhone, string.Empty, string.Empty);
            isPublicRedPacket = true;
            yield return new WaitForSeconds(0f);
            if (!isPublicRedPacket)
            {
                UILoadingPanel.Init.Hide();
                UIManager.Instance.PopPanel();
                UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
                GameObject.FindObjectOfType<UIGamePanel>().ShowScanCodePanel(false);
            }
        }
        else {
            UILoadingPanel.Init.Hide();
            UIManager.Instance.PopPanel();
            UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
            GameObject.FindObjectOfType<UIGamePanel>().ShowScanCodePanel(false);
        }
    }

    private void OnOpenTask(GameObject go)
    {
        // Slides the sign-in button up to y 124, then slides the share button, 0.2 seconds later,
        // to y 100 relative to it. The click handlers are reassigned each time the buttons open.
        signinBtn.SetActive(true);
        signinBtn.transform.DOLocalMoveY(124, 0.1f);
        UIEventListener.Get(go.transform.Find("signinBtn").gameObject).onClick = OnSignInBtn;

        shareBtn.SetActive(true);
        shareBtn.transform.DOLocalMoveY(100, 0.1f).SetDelay(0.2f);
        UIEventListener.Get(go.transform.Find("signinBtn/shareBtn").gameObject).onClick = OnShareBtn;
    }

    private void OnShareBtn(GameObject go) {
        OnHideTask();
        FindObjectOfType<SharedManager>().OnShareClick(string.Empty);
    
    }

    private void OnMoveFinished() {
        shareBtn.SetActive(false);
        signinBtn.SetActive(false);
    }

    private void OnSignInBtn(GameObject go) {
        OnHideTask();
        UIManager.Instance.PushPanel(UIPanelType.UISignInPanel);
    }
    /// <summary>
    /// Slides both buttons back, and deactivates them only when the share tween ends 0.1 seconds
    /// later.
    /// </summary>
    private void OnHideTask() {
        isPopupTask = false;
        shareBtn.transform.DOLocalMoveY(29, 0.1f).OnComplete(OnMoveFinished);
        signinBtn.transform.DOLocalMoveY(0, 0.1f);
    }

    /// <summary>
    /// Builds one record per merchant that has red packets left, as name,code,x,y,count,address
    /// followed by a colon, and passes the whole string to the Android activity's OpenAMap with
    /// mode 0. Two merchants give "A,c1,x1,y1,3,addr1:B,c2,x2,y2,1,addr2:".
    /// </summary>
    public void OnOpenAMap() {

        StringBuilder sb = new StringBuilder();



        Debug.Log(" _merchantRedPacketList.Count = " + Constant._merchantRedPacketList.Count);
        for (int i = 0; i < Constant._merchantRedPacketList.Count; i++)
        {
            // Merchants whose redCount is 0 or less are left off the map.
            if (Constant._merchantRedPacketList[i].redCount > 0)
            {
                sb.Append(Constant._merchantRedPacketList[i].merchantName);
                sb.Append(",");
                sb.Append(Constant._merchantRedPacketList[i].merchantCode);
                sb.Append(",");
                sb.Append(Constant._merchantRedPacketList[i].positionX);
                sb.Append(",");
                sb.Append(Constant._merchantRedPacketList[i].positionY);
                sb.Append(",");
                sb.Append(Constant._merchantRedPacketList[i].redCount);
                sb.Append(",");
                sb.Append(Constant._merchantRedPacketList[i].merchantAddress);
                sb.Append(":");
            }
        }

        if (jo != null)
        {
            jo.Call("OpenAMap", sb.ToString(), 0);
        }
        else
        {
            Debug.Log("jo is null..............................................");
        }
    }


    void Update()
    {
        // Escape is the Android back key. It first closes Constant.lookPanel if one is open;
        // otherwise it quits when this is the last panel on the stack, or pops the top panel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("stackCount:" + UIManager.Instance.getStackCount());
            if (Constant.lookPanel != null)
            {
                Destroy(Constant.lookPanel);
                Constant.lookPanel = null;
            }
            else {

                if (UIManager.Instance.getStackCount() == 1)
                {
                    Application.Quit();
                }
                else {
                    UIManager.Instance.PopPanel();
                }
            }
        }
    }


    /// <summary>
    /// Starts the two timed displays and the city request poll. OnExit stops the displays but not
    /// the city poll, which cancels itself once its request is sent.
    /// </summary>
    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        this.gameObject.SetActive(true);

        InvokeRepeating("ShowMerchantRedPacket", 2f, 2f);
        InvokeRepeating("InitShowAllUserRedPacket", 2f, 6f);
        InvokeRepeating("sendCurrentCityMerchant", 0.1f, 0.1f);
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

        CancelInvoke("ShowMerchantRedPacket");
        CancelInvoke("InitShowAllUserRedPacket");
    }


    public void OnTweenPositionFinish()
    {
        // UITweener.current is the tween that raised this callback; disabling and rewinding it
        // lets it play again from the start.
        TweenPosition tp = UITweener.current.GetComponent<TweenPosition>();
        tp.enabled = false;
        tp.ResetToBeginning();
    }

    void OnDestroy()
    {
        Debug.Log(gameObject.name + " onDestory");
        // Pairs with the TongXing.StartEngine call made from OnStartUpServer.
        TongXing.OnDisable();
    }


    /// <summary>
    /// 连接服务器
    /// </summary>
    /// <param name="isSuccess"></param>
    void OnStartUpServer(bool isSuccess)
    {
        // A connected server needs nothing. Without a network the method does nothing, and
        // SendServer tries again a second later.
        if (isSuccess) {

            return;
        }
        if (Constant.NetWorkState())
        {
            TipsManager.Instance().OnShowTips("正在连接服务器,请稍候再试.");
            TongXing.StartEngine();
        }
    }




}
