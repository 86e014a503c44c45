/*
 * Runs the claim of one red packet once the arrow has hit it. PlayAnimal starts a coroutine that
 * records the packet as current, asks the server to take it, drops matching entries from the
 * client list, and then polls every 0.5 s for the reply through shared Constant flags. On success
 * the merchant panel opens. Otherwise a tip is shown and either a new packet is spawned or the
 * city merchants are fetched again. The object destroys itself once a reply is handled.
 */
using UnityEngine;
using System.Collections;

public class GameHongBao : MonoBehaviour
{
		Animator _hongbaoAni;
		/// <summary>
		/// 如果是商家的专属红包，则记录下商家id 传给服务端减少限制
		/// </summary>

		public MerchantRedsInfo redinfo;


		void Start ()
		{
				_hongbaoAni = GetComponent<Animator> ();
		}

		void Update ()
		{

		}
		/// <summary>
		/// 播放红包爆炸动画
		/// </summary>
		public void PlayAnimal ()
		{
				StartCoroutine (OnDestory ());
		}

		/// <summary>
		/// The zero-second wait moves the body to a later frame rather than running it inside
		/// PlayAnimal.
		/// </summary>
		IEnumerator OnDestory ()
		{
				yield return new WaitForSeconds (0f);
		
				Constant.currentRedPacketInfo = redinfo;
				if (Constant.isPublicRedPacket) {
			
						// Public packets use a different server action; both pass the stored
						// openid, "0" and the packet's redSn.
						SendManager.SendServerData (DefineServerAction.IncReduceRedPacket, PlayerPrefs.GetString (Constant.weixinOpenID), "0", Constant.currentRedPacketInfo.redSn); 
				} else {
						SendManager.SendServerData (DefineServerAction.ReduceRedPacket, PlayerPrefs.GetString (Constant.weixinOpenID), "0", Constant.currentRedPacketInfo.redSn);
				}


				//在客户端删除红包
				for (int i = 0; i < Constant._merchantRedPacketdInfo.Count; i++) {
						if (Constant._merchantRedPacketdInfo [i].redSn == redinfo.redSn) {
								Constant._merchantRedPacketdInfo.Remove (Constant._merchantRedPacketdInfo [i]);
						}
				}

				// Polling starts after 0.1 s and repeats every 0.5 s until the reply flag is seen.
				InvokeRepeating ("loadReductRedPacket", 0.1f, 0.5f);
		}

		/// <summary>
		/// Counts polls without a reply; reset when a reply is handled.
		/// </summary>
		int times;

		void loadReductRedPacket ()
		{
				if (Constant.isLoadReduceRedPacket) { //服务器已经返回数据
						times = 0;
						// The flag is cleared so the next claim waits for its own reply.
						Constant.isLoadReduceRedPacket = false;
						CancelInvoke ("loadReductRedPacket");
						if (Constant.isReduceRedPacketSuccess) { //已经成功领取将其删掉

								Constant.isReduceRedPacketSuccess = false;

								UIManager.Instance.PushPanel (UIPanelType.UIShowMerchantInfoPanel);
				
								FindObjectOfType<UIShowMerchantInfoPanel> ().ShowInfo ();

								Constant.clickCount = 0;
								//可以震动
								Handheld.Vibrate ();
								AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Sounds/redSuccess"), Vector3.zero, 0.5f);

						} else {

								AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Sounds/runaway"), Vector3.zero, 0.5f);

								TipsManager.Instance ().OnShowTips ("亲,红包被别人抢走了", 5, -300F);
								//服务器扣不了则重新领取红包
								if (Constant.isNearbyMerchantEnter) {
										FindObjectOfType<RandomRedPacket> ().CreateHongBao ();
								} else {
										UIManager.Instance.PopPanel ();
										FindObjectOfType<StartUp> ().GetCurrentCityMerchant ();
								}
						}
						Destroy (gameObject);
				} else { //如果超过30s则重新拉取
						times++;
						// After 61 polls with no reply, about 30 s, a failed reply is set so the
						// next poll takes the failure path.
						if (times > 60) {
				
								Constant.isLoadReduceRedPacket = true;
								Constant.isReduceRedPacketSuccess = false;
						}
				}		
		}
}
