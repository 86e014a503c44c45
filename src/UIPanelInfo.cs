/// <summary>
/// Holds a panel's type name and path; after Unity deserializes it, panelTypeString is parsed into
/// the panelType enum.
/// </summary>
[System.Serializable]
public class UIPanelInfo : UnityEngine.ISerializationCallbackReceiver
{
  [System.NonSerialized]
  public UIPanelType panelType;
  public string panelTypeString;
  public string path;

  public void OnAfterDeserialize()
  {
    this.panelType = (UIPanelType) System.Enum.Parse(typeof (UIPanelType), this.panelTypeString);
  }

  public void OnBeforeSerialize()
  {
  }
}
