/*
 * Each frame casts a ray from this object and reacts when it hits a collider whose parent is named
 * hongbao. It records that parent on Test_AnimSeek, swaps JudgeDirection's sound for its own,
 * hides the parent's Associate child and lights its own children one by one. When the ray hits
 * nothing, the lights go off, force resets and the other sound resumes.
 */
using UnityEngine;
using System.Collections;

public class UIAssociatePanel : MonoBehaviour {
	bool isPlaySound;

	AudioSource _audioSource;

	bool isShowLight;

	GameObject hitHongBao;

	public float force;

	// Use this for initialization
	void Start () {
		_audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// The direction is the position vector itself, so the ray points away from the world
		// origin.
		Ray ray = new Ray(transform.position, transform.position * 1); // 从手机position位置发射一条射线
		RaycastHit hit; //碰撞信息
		if (Physics.Raycast(ray, out hit, Mathf.Infinity)){ //碰撞检测 	
			if(hit.collider.gameObject.transform.parent.name.Equals("hongbao")){
				Test_AnimSeek test_AnimSeek = FindObjectOfType<Test_AnimSeek>();
				if(test_AnimSeek!=null){
					hitHongBao = hit.collider.gameObject.transform.parent.gameObject;
					test_AnimSeek.hongBaoObj = hitHongBao;
					if(!isPlaySound){
						isPlaySound = true;
						hitHongBao.transform.Find("Associate").gameObject.SetActive(false);
						FindObjectOfType<JudgeDirection>().stopSound();
						_audioSource.Play();
					}
					if(!isShowLight){
						isShowLight = true;
						StartCoroutine(ShowLight());
					}
				}
			}
		}else{
			HideLight();
			if(gameObject.activeSelf && _audioSource!=null && _audioSource.isPlaying){
				_audioSource.Stop();
				FindObjectOfType<JudgeDirection>().playDuSound();
				hitHongBao.transform.Find("Associate").gameObject.SetActive(true);
			}
			isPlaySound = false;
		}
	}

	IEnumerator playSound(){
		yield return new WaitForSeconds(0.3f);
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/dudu"),Vector3.zero,1);
		isPlaySound = false;
	}

	IEnumerator ShowLight(){
		for (int i = 0; i < transform.childCount; i++) {
			yield return new WaitForSeconds(0.15f);
			transform.GetChild(i).gameObject.SetActive(true);
			// force counts the children lit so far; HideLight sets it back to 0.
			force++;
		}
	}

	void HideLight(){
		StopAllCoroutines();
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}
		isShowLight = false;
		force = 0;
	}

}
