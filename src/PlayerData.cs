using System;

/// <summary>
/// LitJson maps these public fields by name, so renaming one changes the key in playerData.gd and
/// older saved files lose that value.
/// </summary>
[Serializable]
public class PlayerData
{
    public string merchantUnionid;  //商家微信号
    public string merchantOrUser;//商家或用户
    public string positionX;   //商家x坐标
    public string positionY;   //商家y坐标
}
