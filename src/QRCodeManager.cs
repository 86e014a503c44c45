/*
 * Reads QR codes through EasyAR and redeems them. Awake initializes EasyAR and subscribes to the
 * text event of every AR camera. Each new decoded string is parsed as two comma-separated fields
 * and sent to the server once. After that, further codes are ignored while
 * Constant.isQRCodeSuccess holds. Update waits for the redeem reply flag, then shows its message,
 * closes the camera and switches panels.
 */
using UnityEngine;
using EasyAR;
public class QRCodeManager : MonoBehaviour
{

		bool isShowing;
		string textMessage;
		string textTemp;
		bool startShowMessage = true;
		void Awake ()
		{
				EasyARBehaviour easybehaviour = FindObjectOfType<EasyARBehaviour>();
		easybehaviour.Initialize ();
		
				foreach (ARCameraBaseBehaviour abv in EasyAR.ARBuilder.Instance.ARCameraBehaviours) {
						abv.TextMessage += OnTextMessage;
			
				}
		}

		void OnTextMessage (ARCameraBaseBehaviour arcameraBehaviour, string text)
		{
				if (startShowMessage && !isShowing) {
						ShowMessage (text);
				}
		}
		
		void ShowMessage (string text)
		{
				if (!Constant.isQRCodeSuccess) {
						textMessage = text;

						// The camera reports the same text repeatedly while a code is in view;
						// textTemp lets each distinct string through only once.
						if (textTemp != textMessage) {
								textTemp = textMessage;
								Debug.Log ("got text: " + text);
								AudioSource.PlayClipAtPoint (Resources.Load ("Sounds/QrcodeSuccess") as AudioClip, Vector3.zero);
								string[] strArray = text.Split (',');
								// Needs two non-empty fields, e.g. "m1,r9" gives merchant "m1" and
								// red id "r9", which the server call takes in the order red id,
								// then merchant.
								if (strArray.Length > 1 && !string.IsNullOrEmpty (strArray [0]) && !string.IsNullOrEmpty (strArray [1])) {
					
					
										//只要扫码成功就让相机不能再执行
										Constant.isQRCodeSuccess = true;
					
										TipsManager.Instance ().OnShowTips ("扫码成功,正在兑换中..", 3f, 0f);
										//这个是红包的id
										Constant.redSn = strArray [1];
					
										//通知服务端
										SendManager.SendServerData (DefineServerAction.ChangeRed, strArray [1], strArray [0], string.Empty);
										startShowMessage = true;
										// Cleared so the same code can be read again after
										// isQRCodeSuccess is reset.
										textTemp = string.Empty;
									
								} else {	//字符串格式错误
										TipsManager.Instance ().OnShowTips ("商家信息错误", 3f, 0f);
										startShowMessage = true;
										// The wrong text stays the last one seen, so it is handled once while in view.
										textTemp = text;
								}
								isShowing = false;
						} else {
		
								Debug.Log ("text：" + text);
						}
				} else {
						startShowMessage = true;
				}
		}

		void Start ()
		{

		}

		void Update ()
		{
				// The flag is set outside this class when the server answers; it is cleared first
				// so the panels switch only once.
				if (Constant.isChangeRedFinish) {
						Constant.isChangeRedFinish = false;
						TipsManager.Instance ().OnShowTips (Constant.changeRedMsg, 3f, 0f);
				
						// The camera device is closed and its image hidden before the scan panel
						// is popped and the two merchant panels are pushed.
						FindObjectOfType<CameraDeviceBehaviour> ().Close ();
						FindObjectOfType<ARCameraBehaviour> ().RenderReality = false;
						UIManager.Instance.PopPanel ();
						TDManager.instance.ReceiveCoupon ();
						UIManager.Instance.PushPanel (UIPanelType.UIMerchantDataPanel);
						UIManager.Instance.PushPanel (UIPanelType.UITipsMerchantRedSN);
				}
			
		}


		

}
