/*
 * Shows one transient message panel at a time. A scene component registers itself as the static
 * instance in Awake, and OnShowTips builds the panel once under the UIRoot, fades it in and
 * schedules a fade-out.
 */
using UnityEngine;
using System.Collections;

public class TipsManager : MonoBehaviour {

	static TipsManager _tipsManager;

	GameObject tipsPanel;
	UILabel messageLabel;
	UISprite tipBG;
	Coroutine hideCoroutine;

	/// <summary>
	/// Returns null until an instance has run Awake; the last one to wake replaces earlier ones.
	/// </summary>
	public static TipsManager Instance()
	{
		return _tipsManager;
	}
	
	void Awake()
	{
		_tipsManager = this;
	}

	/// <summary>
	/// Shows the tips.
	/// </summary>
	/// <param name="tip">Tip.</param>
	/// <param name="showSeconds">显示时间</param>
	public void OnShowTips(string tip, float showSeconds = 3f,float posY = -300)
	{

		if(tipsPanel == null)
		{
			tipsPanel = Instantiate(Resources.Load("UIPanel/UITipsPanel")) as GameObject;

			messageLabel = tipsPanel.transform.Find("message").GetComponent<UILabel>();

			tipBG = tipsPanel.transform.Find("BG").GetComponent<UISprite>();

            tipsPanel.transform.parent = FindObjectOfType<UIRoot>().transform;
            tipsPanel.transform.localScale = Vector3.one;
        }
		
		tipsPanel.transform.localPosition = new Vector3(0,posY,0);
		messageLabel.text = tip;
		// The background widens by 35 units per character, e.g. 10 characters give 350.
		tipBG.width = tip.Length * 35;
		TweenAlpha.Begin(tipsPanel,  0.2f, 1f, 0f);
		
		// Stopping the earlier timer lets a new tip stay for its full showSeconds instead of being
		// faded early.
		if (hideCoroutine != null)
			StopCoroutine(hideCoroutine);
		hideCoroutine = StartCoroutine(hideAfterTime(tipsPanel, showSeconds));
	}

	public void test()
	{
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		if(tipsPanel != null)
			TweenAlpha.Begin(tipsPanel, 0f, 0f, 0f);
	}
	
	IEnumerator hideAfterTime(GameObject obj, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// Fades tipsPanel from full to zero opacity over one second.
		TweenAlpha.Begin(tipsPanel, 1f, 0f, 0f);
	}

}
