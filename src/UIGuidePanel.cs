/*
 * Splash guide that shows the app version and, one second after enterUIMain, hides itself, opens
 * the map with argument 0 and is destroyed two seconds later.
 */
using UnityEngine;

public class UIGuidePanel : MonoBehaviour
{
    void Start()
    {
        transform.Find("Anchor/version").GetComponent<UILabel>().text = "V " + Application.version;
    }

    public void enterUIMain()
    {
        Invoke("DestroyPanel", 1.0f);
    }

    private void DestroyPanel()
    {
        CancelInvoke("DestroyPanel");
        this.gameObject.SetActive(false);
        FindObjectOfType<StartUp>().OnOpenAMap(0);
        Destroy(this.gameObject, 2.0f);
    }
}
