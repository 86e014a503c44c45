/*
 * Offers a choice between two picture sources for whichever panel opened it. The caller sets the
 * static picType before the user clicks. Each source button passes picType and a mode string to
 * StartUp.OpenCamera and then pops this panel.
 */
using UnityEngine;
using DG.Tweening;

public class UIOpenPhotoPanel : BasePanel {
	public static string picType ;
	// Use this for initialization
	void Start () {
		UIEventListener.Get (transform.Find ("photoBtn").gameObject).onClick = OnClickBtn;
		UIEventListener.Get (transform.Find ("takephotoBtn").gameObject).onClick = OnClickBtn;
		// The openphoto object only closes the panel.
		UIEventListener.Get (transform.Find ("openphoto").gameObject).onClick = OnClickBtn;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public override void OnEnter()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnEnter");
		this.gameObject.SetActive(true);
		transform.DOPunchScale (Vector3.one*0.1f,0.5f,10,1);
	}

	private void OnClickBtn(GameObject go){
		switch (go.name) {
		case "openphoto":
			UIManager.Instance.PopPanel();
			break;
		case "photoBtn":
			Object.FindObjectOfType<StartUp> ().OpenCamera (picType, "photo");
			UIManager.Instance.PopPanel();
			break;
		case "takephotoBtn":
			Object.FindObjectOfType<StartUp> ().OpenCamera (picType, "takePhoto");
			UIManager.Instance.PopPanel();
			break;
		}
		}

	public override void OnPause()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnPause");
	}

	public override void OnResume()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnResume");
	}

	public override void OnExit()
	{
		UnityEngine.Debug.Log(this.gameObject.name + " OnExit");
		// Every exit clears the shared Constant.currentRedPacketInfo.
		Constant.currentRedPacketInfo = null;
		this.gameObject.SetActive(false);
	}
}
