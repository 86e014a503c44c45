/// <summary>
/// Stays loaded across scene changes and calls Messenger.Cleanup whenever a new level finishes
/// loading.
/// </summary>
public sealed class MessengerHelper : UnityEngine.MonoBehaviour
{
  private void Awake()
  {
    UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
  }

  public void OnLevelWasLoaded(int unused)
  {
    Messenger.Cleanup();
  }
}
