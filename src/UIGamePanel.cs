/*
 * Drives the AR hunting screen, which switches between a QR scan view and a game view that share
 * this panel. OnEnter turns on the AR camera and, when a merchant is selected, asks the server for
 * that merchant's red packets. Update then polls static flags in Constant, so work is handled once
 * per server reply: it spawns the "redpackage" parent through a coroutine and, each frame, aims
 * the jiandou arrow and distance label at its "hongbao" child. OnExit undoes all of this,
 * destroying the spawned parent and clearing the merchant state so the next entry starts fresh.
 * Prop counts are mirrored between Constant.propCount, the label and the server.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class UIGamePanel : BasePanel
{
    private GameObject scanCodeCancelBtn;
    private GameObject scanCodePanel    ;

    private GameObject gamePanel;
    private GameObject helpBtn;

    private UILabel daojuLabel;

    private GameObject gameCancelBtn;

    /// <summary>
    /// Component added to the spawned "redpackage" object; it creates the red packets.
    /// </summary>
    private RandomRedPacket _randowmredPacket;

    /// <summary>
    /// Root of the spawned red packets. Update finds it by name, so the name "redpackage" must stay
    /// unique in the scene.
    /// </summary>
    private GameObject redpackageParent;

    private GameObject getMoreBtn;
    private GameObject getMerchantRedPacketdBtn;
    private GameObject jiandou;
    private Transform target;
    private Transform ARCamera;
    private UILabel showDistance;

    void Awake()
    {
        scanCodePanel = transform.Find("scanCode").gameObject;
        // Keeps the screen awake while the AR panel exists.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        gamePanel = transform.Find("gamePanel").gameObject;
        daojuLabel = gamePanel.transform.Find("Anchor_bottomRight/daojuCount/Label").GetComponent<UILabel>();
        getMerchantRedPacketdBtn = gamePanel.transform.Find("Anchor_topright/getMerchantRedPacketdBtn").gameObject;
        helpBtn = gamePanel.transform.Find("Anchor_bottomLeft/helpBtn").gameObject;
        UIEventListener.Get(helpBtn).onClick = OnClickHelpBtn;

        scanCodeCancelBtn = transform.Find("scanCode/Anchor_topleft/cancelBtn").gameObject;
        UIEventListener.Get(scanCodeCancelBtn).onClick = OnClickBtn;

        gameCancelBtn = transform.Find("gamePanel/Anchor_topleft/cancelBtn").gameObject;
        UIEventListener.Get(gameCancelBtn).onClick = OnClickBtn;

        jiandou = gamePanel.transform.Find("jiandou").gameObject;
        showDistance = jiandou.transform.Find("distance").GetComponent<UILabel>();
        // Needs an EasyAR RenderCameraBehaviour in the scene when this panel wakes; its transform
        // is used for distance and direction.
        ARCamera = GameObject.FindObjectOfType<EasyAR.RenderCameraBehaviour>().transform;

        UIEventListener.Get(getMerchantRedPacketdBtn).onClick = OnClickBtn;
        getMoreBtn = gamePanel.transform.Find("Anchor_bottomRight/daojuCount").gameObject;
        UIEventListener.Get(getMoreBtn).onClick = OnClickBtn;
    }

    void DetectionMerchantDis()
    {
    }

    public void SendUserProps()
    {
        SendManager.SendServerData(DefineServerAction.UserProps, PlayerPrefs.GetString(Constant.weixinOpenID), "", "");
        // Polls every 0.2 s, starting after 0.1 s, until Constant.isUserPropsFinish turns true.
        InvokeRepeating("UpdateUIGamePanelUserProps", 0.1f, 0.2f);
    }
    void UpdateUIGamePanelUserProps()
    {
        if (Constant.isUserPropsFinish)
        {
            // The flag is cleared after it is consumed, so the next SendUserProps waits for a new
            // reply instead of finishing at once.
            CancelInvoke("UpdateUIGamePanelUserProps");
            Constant.isUserPropsFinish = false;
            daojuLabel.text = Constant.propCount.ToString();
        }
    }

    void OnClickHelpBtn(GameObject go)
    {
        Application.OpenURL("https://mp.weixin.qq.com/s/sHwGD9BH-8-t2tPRz6ik1A");
    }


    /// <summary>
    /// Handles the buttons, and Escape through a null argument. The prop counter and merchant
    /// buttons open their own panels; the cancel buttons and Escape fall through to the back logic.
    /// </summary>
    void OnClickBtn(GameObject go)
    {
        // A null go skips the name checks and goes straight to the back behaviour.
        if (go != null)
        {
            if (go.name.Equals("daojuCount"))
            {
                UIManager.Instance.PushPanel(UIPanelType.UIPayShopPanel);
                return;
            }
            else if (go.name.Equals("getMerchantRedPacketdBtn"))
            {
                UIManager.Instance.PushPanel(UIPanelType.UIUserInfoPanel);
                return;
            }
        }

        // From the scan view, back closes the device camera, stops the AR background, pops this
        // panel and opens the merchant data panel.
        if (scanCodePanel.activeSelf && !gamePanel.activeSelf)
        {
            FindObjectOfType<EasyAR.CameraDeviceBehaviour>().Close();
            FindObjectOfType<EasyAR.ARCameraBehaviour>().RenderReality = false;
            UIManager.Instance.PopPanel();
            UIManager.Instance.PushPanel(UIPanelType.UIMerchantDataPanel);
        }
        else
        {
            // From the game view, back closes the camera and asks StartUp to reload the current
            // city's merchants instead of popping a panel.
            Constant.isNearbyMerchantEnter = false;

            FindObjectOfType<EasyAR.CameraDeviceBehaviour>().Close();
            FindObjectOfType<StartUp>().GetCurrentCityMerchant();
        }
    }

    private void Start()
    {
     
        // For one specific stored ID on iPhone, the first-run description panel is never shown.
        if (Application.platform == RuntimePlatform.IPhonePlayer && PlayerPrefs.GetString(Constant.weixinOpenID).Equals("oSampleUserId0001"))
        {
            return;
        }

        // An empty fristEnter preference marks a first run. The description panel is then created
        // as a sibling of this panel, at the parent's origin and scale.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(Constant.fristEnter)))
        {
            GameObject link = Resources.Load<GameObject>("UIPanel/UIDescriptionPanel");

            GameObject go = GameObject.Instantiate(link);
            go.transform.parent = transform.parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }

    void Update()
    {
        // Escape acts exactly like a cancel-button press.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickBtn(null);
        }
        if (Constant.isLoadCurrentMerchantRedPacketInfo)
        {
            // The flag is cleared before any work is done, so each server reply spawns the red
            // packets only once.
            Constant.isLoadCurrentMerchantRedPacketInfo = false;
            UILoadingPanel.Init.Hide();
            StartCoroutine(ShowRedPackage());

            // The direction arrow is shown only when the merchant returned at least one red
            // packet.
            if (Constant._merchantRedPacketdInfo.Count == 0)
            {
                jiandou.SetActive(false);
            }
            else
            {
                jiandou.SetActive(true);
            }
        }
        // Find runs every frame. The aiming below runs only while the spawned parent exists and
        // has at least one child, and it targets the child named "hongbao".
        if (GameObject.Find("redpackage") == null)
        {
            return;
        }
        if (GameObject.Find("redpackage").transform.childCount == 0)
        {
            return;
        }
        target = GameObject.Find("redpackage").transform.Find("hongbao").transform;


        // Distance is measured from the bow's "gongjian/Associate" child, not from the camera
        // itself.
        float distance = Vector3.Distance(ARCamera.Find("gongjian/Associate").position, target.position);
        // Beyond 100 units the label reads ">100m". Otherwise it shows four decimals, so
        // 12.3456789 becomes "12.3457m".
        if (distance > 100)
        {
            showDistance.text = ">100m";
        }
        else
        {
            showDistance.text = string.Format("{0:0.0000}", distance) + "m";
        }


        // Despite its name, this is the vector from the camera to the target.
        Vector3 right = target.position - ARCamera.position;
        // The cosine of the angle between the camera's right axis and the target direction. A
        // target straight to the right gives 1, which becomes 0°; one straight ahead gives 0,
        // which becomes 90°.
        float dres = Vector3.Dot(ARCamera.right.normalized, right.normalized);
        float dAngle = Mathf.Acos(dres);
        // 57.29578 converts radians to degrees (180/π).
        float angle = dAngle * 57.29578f;
        // In screen space, z > 0 means the target is in front of the camera, and x and y against
        // half the screen size pick the quadrant.
        Vector3 v = Camera.main.WorldToScreenPoint(target.position);
        // The sign of this cross product's x component picks which set of quadrant rules rotates
        // the arrow.
        Vector3 dirN = Vector3.Cross(ARCamera.forward, right.normalized);
        // Only the below-centre quadrants in front of the camera use 360 - angle; the other
        // matched cases use angle directly. Quadrants with no matching case keep the previous
        // rotation.
        if (dirN.x > 0)
        {
            if (v.x < Screen.width / 2 && v.y < Screen.height / 2 && v.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(360 - angle, Vector3.forward));
            }
            else if (v.x > Screen.width / 2 && v.y < Screen.height / 2 && v.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(360 - angle, Vector3.forward));
            }
            else if (v.x > Screen.width / 2 && v.y < Screen.height / 2 && v.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            else if (v.x < Screen.width / 2 && v.y > Screen.height / 2 && v.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            else if (v.x > Screen.width / 2 && v.y > Screen.height / 2 && v.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            else if (v.x < Screen.width / 2 && v.y < Screen.height / 2 && v.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            // SetPositionAndRotation moves the arrow to the world origin, so its local y is then
            // pinned back to 110.
            jiandou.transform.localPosition = new Vector3(jiandou.transform.localPosition.x, 110f, jiandou.transform.localPosition.z);
        }
        else if (dirN.x < 0)
        {
            if (v.x < Screen.width / 2 && v.y > Screen.height / 2 && v.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            else if (v.x > Screen.width / 2 && v.y > Screen.height / 2 && v.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            else if (v.x > Screen.width / 2 && v.y < Screen.height / 2 && v.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            else if (v.x < Screen.width / 2 && v.y < Screen.height / 2 && v.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward));
            }
            // Same vertical pin as the other branch. When dirN.x is exactly 0, neither branch runs
            // and the arrow keeps its last pose.
            jiandou.transform.localPosition = new Vector3(jiandou.transform.localPosition.x, 110f, jiandou.transform.localPosition.z);
        }
    }

    public void SetJianDouShowHide(bool isShow)
    {
        // jiandou is only set in Awake, so calls made before then are ignored.
        if (jiandou != null)
        {
            jiandou.SetActive(isShow);
        }
    }

    public override void OnEnter()
    {
        Debug.Log(gameObject.name + " OnEnter");
        // The AR background render is switched on before the device camera opens, undoing what the
        // scan-view back action turned off.
        FindObjectOfType<EasyAR.ARCameraBehaviour>().RenderReality = true;
        gameObject.SetActive(true);

        FindObjectOfType<EasyAR.CameraDeviceBehaviour>().OpenAndStart();

        if (daojuLabel != null)
        {
            daojuLabel.text = Constant.propCount.ToString();
        }
        // Uses SoundManager's static instance, so a SoundManager must have woken before this panel
        // is entered.
        SoundManager.initsance._ASound.Play();
        if (!string.IsNullOrEmpty(Constant.merchantUnionID))
        {
            Debug.Log("merchantUnionID:" + Constant.merchantUnionID);
            // merchantUnionID must hold at least four comma-separated parts. For "a,b, 3 , 4" the
            // request sends "a", "b" and "3,4".
            SendManager.SendServerData(DefineServerAction.GetCurrentMerchantReds, Constant.merchantUnionID.Split(',')[0],
                Constant.merchantUnionID.Split(',')[1], Constant.merchantUnionID.Split(',')[2].Trim()+ "," + Constant.merchantUnionID.Split(',')[3].Trim());
        }
        else if (jiandou != null)
        {
            // With no merchant selected, no request is made and the arrow stays hidden.
            jiandou.SetActive(false);
        }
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

        // Clears the selected merchant's position and the scan and public red-packet flags so the
        // next entry starts in scan mode.
        Constant.currentMerchantXposition = 0;
        Constant.currentMerchantYposition = 0;
        ShowScanCodePanel(true);
        Constant.isQRCodeSuccess = false;
        Constant.isPublicRedPacket = false;
        // Destroying the parent and nulling the field lets ShowRedPackage create a fresh set on
        // the next entry.
        Destroy(redpackageParent);
        redpackageParent = null;

        gameObject.SetActive(false);
        Constant.merchantUnionID = string.Empty;
        // Requires a GameObject named "GameManager" with a QRCodeManager, which is disabled while
        // this panel is closed.
        GameObject.Find("GameManager").GetComponent<QRCodeManager>().enabled = false;
        SoundManager.initsance._ASound.Stop();
    }

    public void ShowScanCodePanel(bool isShow)
    {
        scanCodePanel.SetActive(isShow);
        // The scan and game views are always opposite. The bow and the current red-packet target
        // follow the game view.
        gamePanel.SetActive(!isShow);
        ShowGongJian(!isShow);
        if (target != null)
            target.gameObject.SetActive(!isShow);
    }

    private void ShowGongJian(bool isShow)
    {
        Camera.main.transform.Find("gongjian").gameObject.SetActive(isShow);
    }

    //释放红包，使用协成，优化程序
    IEnumerator ShowRedPackage()
    {
        // Waits one frame before creating anything.
        yield return new WaitForSeconds(0);
        // Creates the parent only once, so repeated load signals do not stack duplicate red
        // packets.
        if (redpackageParent == null)
        {
            redpackageParent = new GameObject();
            redpackageParent.name = "redpackage";
            _randowmredPacket = redpackageParent.AddComponent<RandomRedPacket>(); _randowmredPacket.CreateHongBao();
        }
    }

    public void SetUserProps()
    {
        // The count never drops below 0. The server is told -1 only when a prop was actually used,
        // while the label is refreshed in both cases.
        if (Constant.propCount <= 0)
        {
            Constant.propCount = 0;
        }
        else
        {
            Constant.propCount -= 1;
            SendManager.SendServerData(DefineServerAction.RecordUserProp, PlayerPrefs.GetString(Constant.weixinOpenID), "-1", "");
        }
        daojuLabel.text = Constant.propCount.ToString();
    }

    public void ShowClickBtn(bool isShow)
    {
    }

    public void HideClickBtn()
    {
        ShowClickBtn(false);
    }
}
