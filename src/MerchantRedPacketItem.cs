/// <summary>
/// A row of one merchant's packets; it shows the packet as the user's own rows do.
/// </summary>
public class MerchantRedPacketItem : RedPacketItem
{
}
