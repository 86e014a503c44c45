/*
 * An update prompt that derives from MonoBehaviour rather than BasePanel, so UIManager does not
 * drive it. The update button opens Constant.updateDownURl with Application.OpenURL. The cancel
 * button destroys the prompt and continues with StartUp.OnLogin.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 数据更新
/// </summary>
public class UIUpdatePanel : MonoBehaviour
{
    private GameObject updateBtn;
    private GameObject cancelBtn;

    void Start()
    {
        updateBtn = transform.Find("updateBtn").gameObject;
        UIEventListener.Get(updateBtn).onClick = OnClickUpdate;
        transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);

        cancelBtn = transform.Find("cancelBtn").gameObject;
        UIEventListener.Get(cancelBtn).onClick = OnClickCancel;
    }

    void OnClickCancel(GameObject go)
    {
        // go is cancelBtn, found as a direct child in Start, so its parent is this prompt's own
        // object.
        Destroy(go.transform.parent.gameObject);
        FindObjectOfType<StartUp>().OnLogin();
    }

    void OnClickUpdate(GameObject go)
    {
        Application.OpenURL(Constant.updateDownURl);
    }
}
