/// <summary>
/// Two public string fields with defaults: an action name and an ID.
/// </summary>
public class testserverData
{
    public string action = "AllUserGetRedPacket";
    public string ID = "13000000000";
}
