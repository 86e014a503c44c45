/// <summary>
/// Lists the signed-in user's red packets that belong to the current merchant. OnEnter starts a
/// coroutine that clears old items, waits a second, asks the server for the user's red packets,
/// then polls AddRedPacket every two seconds. Polling stops once a shared Constant flag reports
/// that the reply has arrived, and then one item is built for each matching packet.
/// </summary>
public class UIGetMerchantRedPacketPanel : BasePanel
{
  private UIScrollView redPacketScrollView;

  private void Start()
  {
    this.redPacketScrollView = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
    UIEventListener.Get(this.transform.Find("closeBtn").gameObject).onClick = this.OnClickCloseBtn;
  }

  private void Update()
  {
  }

  private void OnClickCloseBtn(UnityEngine.GameObject go)
  {
    UIManager.Instance.PopPanel();
  }

  public override void OnEnter()
  {
    UnityEngine.Debug.Log(this.gameObject.name + " OnEnter");
    this.gameObject.SetActive(true);
    this.StartCoroutine(this.getUserAllRedPacket());
  }

  private System.Collections.IEnumerator getUserAllRedPacket()
  {
    // On first entry this runs inside OnEnter before Start, because a coroutine executes
    // synchronously up to its first yield, so the scroll view is looked up here.
    this.redPacketScrollView = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
    int i = 0;
    // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop and
    // the index reaches every old item.
    while (i < this.redPacketScrollView.gameObject.transform.childCount)
    {
      UnityEngine.Object.Destroy(this.redPacketScrollView.gameObject.transform.GetChild(i).gameObject);
      ++i;
    }
    yield return new UnityEngine.WaitForSeconds(1f);
    SendManager.SendServerData(DefineServerAction.GetUserReds, UnityEngine.PlayerPrefs.GetString(Constant.weixinOpenID), string.Empty, string.Empty);
    this.InvokeRepeating("AddRedPacket", 1f, 2f);
  }

  private void AddRedPacket()
  {
    if (!Constant.isLoadGetUserRedPacketFinish)
      return;
    UILoadingPanel.Init.Hide();
    this.CancelInvoke("AddRedPacket");
    // Clearing the flag makes the next entry wait for a fresh reply.
    Constant.isLoadGetUserRedPacketFinish = false;
    int row = 0;
    for (int i = 0; i < Constant._GetUserRedPacket.Count; ++i)
    {
      if (Constant._GetUserRedPacket[i].merchanCode.ToString().Equals(Constant.merchantCode.ToString()))
      {
        UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(UnityEngine.Resources.Load<UnityEngine.GameObject>("UIPanel/Game/MerchantRedPacketItem"));
        gameObject.transform.parent = this.redPacketScrollView.transform;
        // Items stack 60 units apart: row 0 sits at y 140, row 1 at 80, row 2 at 20.
        gameObject.transform.localPosition = new UnityEngine.Vector3(-137f, 140 - row * 60, 0.0f);
        gameObject.transform.localScale = UnityEngine.Vector3.one;
        gameObject.GetComponent<MerchantRedPacketItem>().SetData(Constant._GetUserRedPacket[i]);
        ++row;
      }
    }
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
  }
}
