public sealed class MessengerHelper : UnityEngine.MonoBehaviour
{
  public MessengerHelper()
  {
  }

  private void Awake()
  {
    // Survives scene loads so OnLevelWasLoaded below runs after every scene change.
    UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object) this.gameObject);
  }

  public void OnLevelWasLoaded(int unused)
  {
    // Runs once per loaded scene.
    Messenger.Cleanup();
  }
}
