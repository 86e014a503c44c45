/*
 * Clicking a nearby-merchant entry stores its ids in Constant, finds the merchant's name and opens
 * the game panel with the scan-code panel hidden. Update does the same switch once Constant flags
 * that the merchant's red-packet info has loaded.
 */
using UnityEngine;
using LitJson;

public class NearbyMerchant : MonoBehaviour
{
    public string merchantUnionID;
    public string merchantCode;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClickEnter;
    }

    void OnClickEnter(GameObject go)
    {
        Constant.isNearbyMerchantEnter = true;
        Constant.merchantUnionID = merchantUnionID;
        Constant.merchantCode = merchantCode;
        Util.FindMerchantName();

        UIManager.Instance.PopPanel();
        UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
        FindObjectOfType<UIGamePanel>().ShowScanCodePanel(false);
    }

    void Update()
    {
        if (Constant.isLoadCurrentMerchantRedPacketInfo)
        {
            // The flag is cleared first so the switch runs only once per load.
            Constant.isLoadCurrentMerchantRedPacketInfo = false;
            UILoadingPanel.Init.Hide();
            UIManager.Instance.PopPanel();
            UIManager.Instance.PopPanel();
            UIManager.Instance.PushPanel(UIPanelType.UIGamePanel);
            FindObjectOfType<UIGamePanel>().ShowScanCodePanel(false);
        }
    }
}
