/*
 * Pop-up for one merchant red packet. On Awake it punches its scale for half a second, then
 * schedules its own destruction 4 seconds after the punch ends. A click on its redpacket child
 * logs the merchant's name and position.
 */
using UnityEngine;
using DG.Tweening;

public class UIMerchantRedPacketPanel : MonoBehaviour {

    private UILabel redPacket;

    private GameObject clickBG;

    /// <summary>
    /// Assigned by the creator right after Instantiate, so it is not yet set during Awake.
    /// </summary>
    public Recivier_CurrentCityMerchantRedPacket Recivier_MerchantRedPacketData;

	// Use this for initialization
	void Awake () {
        transform.DOPunchScale(Vector2.one * 0.2f, 0.5f, 10, 1).OnComplete(() =>
        {
            complete(gameObject);
        });

        UIEventListener.Get(transform.Find("redpacket").gameObject).onClick = OnClickRedPacket;
	}
    public void complete(GameObject go) {
        Destroy(gameObject,4f);
    }

    void OnClickRedPacket(GameObject go) {

        Debug.Log("OnClickRedPacket:" + Recivier_MerchantRedPacketData.merchantName);
        Debug.Log("OnClickRedPacket:" + Recivier_MerchantRedPacketData.positionX);
        Debug.Log("OnClickRedPacket:" + Recivier_MerchantRedPacketData.positionY);

    }
}
