/*
 * Turns taps into bow shots at red packets. A press is checked against NGUI first, so a release
 * that began over UI is ignored. On release, a physics raycast decides whether the bow is being
 * raised, a packet is being shot, or, once the bow is raised, an empty spot is targeted.
 * startFaShe aims the object and plays the "fashe" animation. fashe then tweens the arrow to the
 * target while it grows, and the two tween callbacks reset the arrow, pass a hit packet to
 * GameHongBao and remove any temporary target. isUpOK carries the raised state from one release to
 * the next.
 */
using UnityEngine;
using DG.Tweening;


public class Game : MonoBehaviour
{
		/// <summary>
		/// Arrow child "jian"; its starting local position is kept so each shot can put it back.
		/// </summary>
		GameObject gongjian;
		Animator _animator;
		Vector3 gongjianNormalVec;
		Vector3 clickhongbaoVec;
		Transform hongbaoTran;
		bool isClickUI;
		GameObject screenHongbaoTemp;
		bool isUpOK;

		void Start ()
		{
				_animator = GetComponent<Animator> ();
				gongjian = transform.Find ("jian").gameObject;
				gongjianNormalVec = gongjian.transform.localPosition;
		}

		void Update ()
		{
				if (Input.GetMouseButtonDown (0)) {
						//点击了NGui
						if (UICamera.Raycast (Input.mousePosition)) {
								Debug.Log ("你点击的是NGUI");
								isClickUI = true;
				
						} else {
								Debug.Log ("你点击的是非NGUI");
								isClickUI = false;
				
						}
		
				}
		
				//NGUI里走抬起事件
		
				if (Input.GetMouseButtonUp (0)) {
						if (isClickUI) {
								return;
						}
						Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
						RaycastHit hit;
			
			
						if (Physics.Raycast (ray, out hit)) {
								// The colliders sit on child objects, so the parent's name tells
								// what was hit.
								Debug.Log ("hit name:" + hit.transform.parent.name);
								if (hit.transform.parent.name.Equals ("gongjian")) {
										// Raising the bow arms the next release to fire; the arrow
										// slides to local z 0.64 over 0.2 s.
										isUpOK = true;
										AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Sounds/arrowUp"), Vector3.zero, 0.5f);
										gongjian.transform.DOLocalMoveZ (0.64f, 0.2f);
										return;
					
								} else if (!isUpOK && hit.transform.parent.name.Equals ("hongbao")) {
										TipsManager.Instance ().OnShowTips ("请点击弓箭,再点红包", 3, 0f);
										return;
								}
								Debug.Log ("Constant.propCount:" + Constant.propCount);

								if (Constant.propCount <= 0) {
										TipsManager.Instance ().OnShowTips ("没有足够的道具，如何获取请点击帮助", 3, -300f);
										return;
								}
					
								// Reached when the bow is raised and a packet was hit, or when the
								// hit object's parent is neither the bow nor a packet; a shot
								// disarms the bow.
								isUpOK = false;
								clickhongbaoVec = hit.transform.parent.position;
								hongbaoTran = hit.transform;
					
					
								startFaShe ();

						} else {
								if (!isUpOK) {
										return;
								}
								if (Constant.propCount <= 0) {
										TipsManager.Instance ().OnShowTips ("没有足够的道具，如何获取请点击帮助", 3, -300f);
										return;
								}
								// A tap on empty space with the bow raised aims at a temporary
								// point 10 units in front of the camera; resetScale destroys it
								// later.
								screenHongbaoTemp = new GameObject ();
								screenHongbaoTemp.transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 10f));
								clickhongbaoVec = screenHongbaoTemp.transform.position;
								hongbaoTran = screenHongbaoTemp.transform;
								startFaShe ();
				
				
						}
				}
		}

		public void fashe ()
		{
				Debug.Log ("fashe success");

				// Both 0.5 s tweens run together: the arrow flies to 1 unit above the target while
				// it scales to 3, e.g. a target at (2, 1, 11) gives (2, 2, 11).
				gongjian.transform.DOMove (new Vector3 (clickhongbaoVec.x, clickhongbaoVec.y + 1, clickhongbaoVec.z), 0.5f).OnComplete (() => {
						gongjianComplete ();
				});
				gongjian.transform.DOScale (3f, 0.5f).OnComplete (() => {
						resetScale ();
				});
		}

		void resetScale ()
		{
				gongjian.transform.localScale = Vector3.one;
				if (screenHongbaoTemp != null) {
						Destroy (screenHongbaoTemp);
				}
		}


		/// <summary>
		/// 弓箭动画完成事件
		/// </summary>
		void gongjianComplete ()
		{

				// Only a hit packet has a parent here; the temporary empty-space target has none,
				// so that branch just refreshes the props.
				if (hongbaoTran.parent != null) {
			
						UIGamePanel gameUI = FindObjectOfType<UIGamePanel> ();
						if (gameUI != null) {
								gameUI.SetUserProps ();
								gameUI.ShowClickBtn (true); //首先要显示出按钮，不然就重新复位1次这些动画
						}
		
						hongbaoTran.parent.GetComponent<GameHongBao> ().PlayAnimal ();
		
		
						// The packet is moved under the GyroCtrl object at a fixed spot, turned
						// 180 degrees and enlarged 1.5 times.
						hongbaoTran.parent.parent = FindObjectOfType<GyroCtrl> ().transform;
						hongbaoTran.parent.transform.localPosition = new Vector3 (0, -1.4f, 6);
						hongbaoTran.parent.transform.localRotation = Quaternion.Euler (new Vector3 (0, 180, 0));
						hongbaoTran.parent.transform.localScale = Vector3.one * 1.5f;
				} else {
			
						UIGamePanel gameUI = FindObjectOfType<UIGamePanel> ();
						if (gameUI != null) {
								gameUI.SetUserProps ();
						}
				}
		
				// Puts the arrow back at the start position recorded in Start, rotated 90 degrees
				// about x.
				clickhongbaoVec = Vector3.zero;
				gongjian.transform.localPosition = gongjianNormalVec;
				gongjian.transform.localRotation = Quaternion.Euler (new Vector3 (90, 0, 0));
		}

		public void playReset ()
		{
				_animator.Play ("idle");
		}

		/// <summary>
		/// 开始射击红包
		/// </summary>
		void startFaShe ()
		{
				// Cleared here as well because the empty-space path reaches this without the
				// disarm step in Update.
				isUpOK = false;
				AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Sounds/jianfashe"), Vector3.zero, 0.5f);
				// The whole object turns toward the target before being placed back at its fixed
				// local spot.
				transform.LookAt (hongbaoTran);
				transform.localPosition = new Vector3 (0, -0.84f, 3.11f);

				_animator.Play ("fashe");
				gongjian.transform.DOLocalMoveZ (0.2f, 0.5f);
		}
}
