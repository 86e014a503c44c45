/*
 * Shows a share and invite screen with a fixed range label and the user's avatar, downloaded from
 * the URL saved in PlayerPrefs. The close button either pops this panel when an active
 * UIUserInfoPanel exists, or reopens the map through StartUp. The invite button hands off to
 * SharedManager.
 */
using UnityEngine;
using System.Collections;

public class UISharedPanel : BasePanel {
	private UILabel distanceLabel;
	private UITexture head;
	private GameObject closeBtn, inviteBtn;

	void Start () {
		distanceLabel = transform.Find ("distance").GetComponent<UILabel> ();
		head = transform.Find ("head").GetComponent<UITexture> ();
		closeBtn = transform.Find ("closeBtn").gameObject;
		inviteBtn = transform.Find ("inviteBtn").gameObject;
		UIEventListener.Get (closeBtn).onClick = OnClickBtn;
		UIEventListener.Get (inviteBtn).onClick = OnClickBtn;
		SetData ();
	}
	
	private void SetData() {
		distanceLabel.text = "当前范围:500米";
		StartCoroutine(getHead());
	}

	/// <summary>
	/// Skips the download when no avatar URL is stored. On a download error the default texture
	/// stays and the error is logged.
	/// </summary>
	IEnumerator getHead(){
		string headimgurl = PlayerPrefs.GetString (Constant.headImageUrl);
		if (!string.IsNullOrEmpty (headimgurl)) {
			WWW headurlwww = new WWW(headimgurl);
			yield return headurlwww;
			if(headurlwww.isDone){
				if(string.IsNullOrEmpty(headurlwww.error)){
					head.mainTexture = headurlwww.texture;
				}else {
					Debug.Log ("headurlwww.error:" + headurlwww.error);
				}
			}
		}
	}
	
	private void OnClickBtn(GameObject go) {
		switch (go.name) {
		case "closeBtn":
			UIUserInfoPanel user = FindObjectOfType<UIUserInfoPanel>();
			// If a UIUserInfoPanel exists but is inactive, nothing happens. The map is only
			// reopened when no such panel exists at all.
			if(user != null) {
				if(user.gameObject.activeSelf) {
					UIManager.Instance.PopPanel ();
				}
			} else {
				FindObjectOfType<StartUp>().OnOpenAMap(0);
			}
			break;
		case "inviteBtn":
			FindObjectOfType<SharedManager>().OnShareClick(string.Empty);
			break;
		}
	}

	void Update () {
	
	}

	public override void OnEnter() {
		Debug.Log(gameObject.name + " OnEnter");
		gameObject.SetActive(true);
        UILoadingPanel.Init.Hide();
	}

	public override void OnPause() {
		Debug.Log(gameObject.name + " OnPause");
	}

	public override void OnResume() {
		Debug.Log(gameObject.name + " OnResume");
	}

	public override void OnExit() {
		Debug.Log(gameObject.name + " OnExit");
		gameObject.SetActive(false);
	}
}
