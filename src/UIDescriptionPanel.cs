/*
 * Shows the guide button five seconds after start; a click stores the first-enter flag and
 * destroys the panel.
 */
using UnityEngine;

public class UIDescriptionPanel : MonoBehaviour {
	GameObject btn;

	// Use this for initialization
	void Start () {
		btn = transform.Find("guidePanel/Btn").gameObject;
		UIEventListener.Get(btn).onClick = OnClickBtn;

		Invoke("showBtn",5f);
	}

	void showBtn(){
		CancelInvoke("showBtn");
		btn.SetActive(true);
	}

	void OnClickBtn(GameObject go){
		PlayerPrefs.SetString(Constant.fristEnter,"1");
		Destroy(gameObject);
	}

}
