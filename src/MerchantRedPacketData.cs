/*
 * Plain holder pairing a merchant's ID and name with its red-packet amount, all kept as strings.
 */
using UnityEngine;

public class MerchantRedPacketData
{

    public string MerchantID = string.Empty;//商家ID

    public string Merchant = string.Empty;//商家名字

    public string MerchantRedPacket = string.Empty;//商家红包金额
}
