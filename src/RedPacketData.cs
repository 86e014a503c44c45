using UnityEngine;

/// <summary>
/// Used for sample data only. The live list uses Recivier_GetUserReds.
/// </summary>
public class RedPacketData
{
	public string redPacket_ID = "0";//ID

	public float redPacket_Money;//现金红包价值
	public string redPacket_Merchant;//商家名称

	public string redPacket_Coupons;//优惠卷
	/// <summary>
	/// Money is meaningful when this is true and Coupons when it is false.
	/// </summary>
	public bool isRedPacketOrCoupons;//true 红包 false 优惠卷
}
