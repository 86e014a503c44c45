/*
 * Spawns and clears the AR red packets and checks for a player record. CreateHongBao applies a
 * gender rule, places a random model under the "redpackage" object and gives it one of the
 * merchant packet records. delHongBao removes every spawned packet, and FindRedPacket compares the
 * fields of Constant.merchantUnionID with each player entry.
 */
using UnityEngine;

public class RandomRedPacket : MonoBehaviour
{


		Transform tran;

		public void CreateHongBao ()
		{
				tran = GameObject.Find ("redpackage").transform;

				// With no packets the method returns; the tip shows only while the bow is active.
				if (Constant._merchantRedPacketdInfo.Count == 0) {
						if (Camera.main.transform.Find ("gongjian").gameObject.activeSelf)
								TipsManager.Instance ().OnShowTips ("亲，没有找到商家红包哟!!!!!",5,0f);
						return;
				}
				
				//红包领取的性别限制，后台设置名男生或者女生红包，用户分别用男女生来领取，男性为1，女性为2
				string serverGivType = Constant._merchantRedPacketdInfo [0].giveType;
				string locationGivType = PlayerPrefs.GetString (Constant.giveType, "0");
				Debug.Log ("serverGivType:" + serverGivType + "  locationGivType:" + locationGivType);
				// A stored "0", also the default, means no gender is set and the rule is skipped;
				// int.Parse turns e.g. "01" into "1" before comparing.
				if (!locationGivType.Equals ("0")) {
						if (serverGivType.Equals ("1")) { //服务器给的是男生红包
								if (!serverGivType.Equals (int.Parse (locationGivType).ToString ())) { //如果用户类型和红包类型不一致则不能领取
										TipsManager.Instance ().OnShowTips ("此红包限男生领取,很抱歉你不能领取",5,0f);
										return;
								}
						} else if (serverGivType.Equals ("2")) {//服务器给的为女生红包
								if (!serverGivType.Equals (int.Parse (locationGivType).ToString ())) { //如果用户类型和红包类型不一致则不能领取
										TipsManager.Instance ().OnShowTips ("此红包限女生领取,很抱歉你不能领取",5,0f);
										return;
								}
				
						}
				}
	
				// rand lies within radius 8, and its direction is stretched to 6 plus its length,
				// e.g. (3,4) becomes (6.6,8.8); only x is used, so x stays between -14 and 14.
				Vector2 rand = Random.insideUnitCircle * 8;
				Vector2 vec2 = rand.normalized * (6 + rand.magnitude);
	
				// The int overload of Random.Range gives a height of 2 or 3; the depth is fixed at
				// 11.
				Vector3 randompos = new Vector3 (vec2.x, Random.Range (2, 4), 11);
		
				// Picks model hongbao1, hongbao2 or hongbao3; the name is then set to "hongbao",
				// which Game's raycast checks on the hit collider's parent.
				GameObject obj = Resources.Load ("Models/hongbao" + Random.Range (1, 4)) as GameObject;
				GameObject temp = (GameObject)GameObject.Instantiate (obj, randompos, Quaternion.identity);
				temp.transform.parent = tran;
				temp.name = "hongbao";
				temp.transform.LookAt (Camera.main.transform);
	
		
				//单个红包则固定
				if (Constant._merchantRedPacketdInfo.Count == 1) {	
						temp.GetComponent<GameHongBao> ().redinfo = Constant._merchantRedPacketdInfo [0];
						Debug.Log ("one hongbao");
				} else {
						temp.GetComponent<GameHongBao> ().redinfo = Constant._merchantRedPacketdInfo [Random.Range (0, Constant._merchantRedPacketdInfo.Count)];
				}

		}

		/// <summary>
		/// Relies on tran being set by an earlier CreateHongBao; Destroy takes effect later, so
		/// childCount stays the same during the loop.
		/// </summary>
		public void delHongBao ()
		{
				for (int i = 0; i < tran.childCount; i++) {
						Destroy (tran.GetChild (i).gameObject);

				}
		}

		public bool FindRedPacket ()
		{
		
				// merchantUnionID must hold at least four comma-separated fields: merchant id,
				// user-or-merchant flag, x and y.
				string merchant_unionid = Constant.merchantUnionID.Split (',') [0];
				string userOrmerchant = Constant.merchantUnionID.Split (',') [1];
				string positionX = Constant.merchantUnionID.Split (',') [2];
				string positionY = Constant.merchantUnionID.Split (',') [3];
	
				
				for (int i = 0; i < Constant._playerDataList.Count; i++) {
						if (
						Constant._playerDataList [i].merchantUnionid.Equals (merchant_unionid)
					&& Constant._playerDataList [i].merchantOrUser.Equals (userOrmerchant)
					&& (Constant._playerDataList [i].positionX).Equals (positionX)
					&& (Constant._playerDataList [i].positionY).Equals (positionY)) {

								// Returns on the first entry that matches all four strings; the
								// result is false when none does or the list is empty.
								return true;
						}
				}
				return false;
		}
}
