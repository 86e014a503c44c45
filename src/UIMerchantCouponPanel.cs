/*
 * Form for a merchant to publish a batch of coupons with a picture, a name, a count, usage rules,
 * an audience and a drop location. Every button routes to OnClickBtn by GameObject name. ShowPic
 * fills the picture preview and records the file path that the send step compresses. Sending
 * checks the fields, reads coordinates from StartUp, keeps a 2000 limit on a count stored in
 * PlayerPrefs, and starts SendManager.SendMerchantCoupon. OnExit hides the panel and resets the
 * fields and the shared Constant location selections.
 */
using DG.Tweening;

public class UIMerchantCouponPanel : BasePanel
{
  private UnityEngine.GameObject closeBtn;
  private UnityEngine.GameObject sendBtn;
  private UILabel redPacketName;
  private UILabel redPacketCount;
  private UILabel sendObject;
  private UILabel usageRules;
  private string Latitude;
  private string Longitude;
  private UITexture picTexture;
  private UnityEngine.GameObject selectBtn;
  private UILabel selectAddress;
  private string picFilePath;
  private UnityEngine.Texture2D picTemp;

  private void Start()
  {
    this.closeBtn = this.transform.Find("closeBtn").gameObject;
    this.sendBtn = this.transform.Find("sendBtn").gameObject;
    this.usageRules = this.transform.Find("UsageRules/Label").GetComponent<UILabel>();
    this.redPacketName = this.transform.Find("redPacketName/Label").GetComponent<UILabel>();
    this.redPacketCount = this.transform.Find("redPacketCount/Label").GetComponent<UILabel>();
    this.sendObject = this.transform.Find("sendObject/Label").GetComponent<UILabel>();
    this.picTexture = this.transform.Find("picBtn").GetComponent<UITexture>();
    this.selectBtn = this.transform.Find("selectBtn").gameObject;
    this.selectAddress = this.selectBtn.transform.Find("Label").GetComponent<UILabel>();
    UIEventListener.Get(this.selectBtn).onClick = this.OnClickBtn;
    UIEventListener.Get(this.picTexture.gameObject).onClick = this.OnClickBtn;
    UIEventListener.Get(this.sendBtn).onClick = this.OnClickBtn;
    UIEventListener.Get(this.closeBtn).onClick = this.OnClickBtn;
  }

  public void SetSelectAddress(string address)
  {
    this.selectAddress.text = address;
  }

  private void Update()
  {
  }

  /// <summary>
  /// Dispatch is by GameObject name, so the names in the hierarchy must stay equal to those looked
  /// up in Start.
  /// </summary>
  private void OnClickBtn(UnityEngine.GameObject go)
  {
    switch (go.name)
    {
      case "closeBtn":
        UIManager.Instance.PopPanel();
        break;
      case "picBtn":
        UIManager.Instance.PushPanel(UIPanelType.UIOpenPhotoPanel);
        UIOpenPhotoPanel.picType = "4";
        break;
      case "selectBtn":
        UnityEngine.Object.FindObjectOfType<StartUp>().OnOpenAMap(1);
        break;
      case "sendBtn":
        // Each check shows a tip for three seconds and returns before anything is stored or sent.
        if (this.picTexture.mainTexture == null)
        {
          TipsManager.Instance().OnShowTips("必须选择一张图片", 3f, -300f);
          return;
        }
        if (this.redPacketName.text.Length == 0)
        {
          TipsManager.Instance().OnShowTips("红包名称不能为空", 3f, -300f);
          return;
        }
        if (this.redPacketCount.text.Length == 0)
        {
          TipsManager.Instance().OnShowTips("红包数量不能为空", 3f, -300f);
          return;
        }
        // Together with the next check, this limits the accepted count to 1 through 2000
        // inclusive.
        if (int.Parse(this.redPacketCount.text) < 1)
        {
          TipsManager.Instance().OnShowTips("红包数量不能为0", 3f, -300f);
          return;
        }
        if (int.Parse(this.redPacketCount.text) > 2000)
        {
          TipsManager.Instance().OnShowTips("红包数量不能大于2000", 3f, -300f);
          return;
        }
        if (this.usageRules.text.Length == 0)
        {
          TipsManager.Instance().OnShowTips("使用规则不能为空", 3f, -300f);
          return;
        }
        string coordinate = UnityEngine.Object.FindObjectOfType<StartUp>().GetCoordinate();
        if (!string.IsNullOrEmpty(coordinate))
        {
          // The coordinate is split at the comma, with the first part as latitude: "31.2,121.5"
          // gives Latitude "31.2" and Longitude "121.5".
          this.Latitude = coordinate.Split(',')[0];
          this.Longitude = coordinate.Split(',')[1];
        }
        else
        {
          TipsManager.Instance().OnShowTips("获取当前坐标失败,请授权定位", 3f, -300f);
          return;
        }
        // Audience text maps "全部" (all) to "0", "男生" (male) to "1" and "女生" (female) to "2"; any
        // other text leaves an empty string.
        string giveType = string.Empty;
        if (this.sendObject.text.Equals("全部"))
          giveType = "0";
        else if (this.sendObject.text.Equals("男生"))
          giveType = "1";
        else if (this.sendObject.text.Equals("女生"))
          giveType = "2";
        // picFilePath is the path that ShowPic last loaded.
        byte[] pic = Constant.compressionPic(this.picFilePath);
        // When JudgmentSendCoupon returns false, the batch is added to the stored tally; when it
        // returns true, the tally is overwritten with this batch alone.
        if (!Constant.JudgmentSendCoupon())
        {
          int todayCount = UnityEngine.PlayerPrefs.GetInt(Constant.saveDayMerchantCouponCount, 0);
          // The total with this batch is compared against the limit.
          if (todayCount + int.Parse(this.redPacketCount.text) > 2000)
          {
            TipsManager.Instance().OnShowTips("每天只能发2000张优惠券", 3f, -300f);
            return;
          }
          // Example: a stored 1500 plus a batch of 600 makes 2100 and is refused above; a batch of
          // 400 stores 1900.
          UnityEngine.PlayerPrefs.SetInt(Constant.saveDayMerchantCouponCount, todayCount + int.Parse(this.redPacketCount.text));
        }
        else
        {
          UnityEngine.PlayerPrefs.SetInt(Constant.saveDayMerchantCouponCount, int.Parse(this.redPacketCount.text));
        }
        // The merchant name comes from the first entry of the reviewed merchant list.
        this.StartCoroutine(SendManager.SendMerchantCoupon(UnityEngine.PlayerPrefs.GetString(Constant.weixinOpenID), int.Parse(this.redPacketCount.text), this.redPacketName.text, giveType, this.usageRules.text, this.Latitude, this.Longitude, Constant._reviewPassMerchantList[0].merchantName, pic));
        break;
    }
  }

  public System.Collections.IEnumerator ShowPic(string filePath)
  {
    this.picFilePath = filePath;
    UnityEngine.WWW src = new UnityEngine.WWW("file://" + filePath);
    yield return src;
    // WWW reports failure through error, and on failure the preview is left unchanged.
    if (src.error != null)
      UnityEngine.Debug.LogError("加载本地贴图出错：" + filePath + "------" + src.error);
    else
    {
      this.picTexture.mainTexture = src.texture;
      this.picTexture.transform.Find("Label").gameObject.SetActive(false);
      // Disabling the collider stops further taps on the picture until CleanData enables it again.
      this.picTexture.GetComponent<UnityEngine.BoxCollider>().enabled = false;
    }
  }

  public override void OnEnter()
  {
    UnityEngine.Debug.Log(this.gameObject.name + " OnEnter");
    this.gameObject.SetActive(true);
    // Punches the scale by 0.1 on each axis over half a second as an entry effect.
    this.transform.DOPunchScale(UnityEngine.Vector3.one * 0.1f, 0.5f);
  }

  public override void OnPause()
  {
    UnityEngine.Debug.Log(this.gameObject.name + " OnPause");
  }

  public override void OnResume()
  {
    UnityEngine.Debug.Log(this.gameObject.name + " OnResume");
  }

  public override void OnExit()
  {
    UnityEngine.Debug.Log(this.gameObject.name + " OnExit");
    this.gameObject.SetActive(false);
    this.CleanData();
  }

  private void CleanData()
  {
    // Inputs are cleared through UIInput.value so that each input and its shown label stay in
    // step.
    this.redPacketCount.GetComponent<UIInput>().value = string.Empty;
    this.redPacketName.GetComponent<UIInput>().value = string.Empty;
    this.usageRules.text = string.Empty;
    this.usageRules.GetComponent<UIInput>().value = string.Empty;
    this.picTexture.mainTexture = null;
    // The shared location selection is cleared so that the next form starts with no drop point.
    Constant.selectCoordinate = string.Empty;
    Constant.selectCoordinateAddress = string.Empty;
    this.selectAddress.text = "请选择投放地点";
    this.picTexture.GetComponent<UnityEngine.BoxCollider>().enabled = true;
    this.picTexture.transform.Find("Label").gameObject.SetActive(true);
  }
}
