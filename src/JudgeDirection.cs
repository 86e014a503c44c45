/*
 * Reacts to a red packet coming into or leaving camera view. When seen, it hides the UIGamePanel
 * direction hint, shows the "Associate" object and plays both its own sound and its parent's. When
 * unseen, it reverses these and stops both sounds.
 */
using UnityEngine;


public class JudgeDirection : MonoBehaviour
{
		UIGamePanel gameObj;
		GameObject AssociateObj;
		AudioSource _audioDuSound;
		AudioSource _audioHongbaoSound;
		bool isScreenIn;
		void Start ()
		{
				_audioDuSound = GetComponent<AudioSource> ();
				_audioHongbaoSound = transform.parent.GetComponent<AudioSource> ();
				gameObj = FindObjectOfType<UIGamePanel> ();
				AssociateObj = FindObjectOfType<Test_AnimSeek> ().transform.Find ("Associate").gameObject;	
		}

		void OnEnable ()
		{

				// Looked up again here because OnEnable runs before Start; on the first enable
				// gameObj is still null, so the hint call below is skipped.
				AssociateObj = FindObjectOfType<Test_AnimSeek> ().transform.Find ("Associate").gameObject;	

				if (AssociateObj != null) {
						AssociateObj.SetActive (true);
				}

				if (gameObj != null) {
						gameObj.SetJianDouShowHide (true);
				}
		}
	
		void OnBecameVisible ()
		{
				if (gameObj != null) {
						gameObj.SetJianDouShowHide (false);
				}

				if (AssociateObj != null) {
						AssociateObj.SetActive (true);
				}

	
		
				playDuSound ();
		}


	
		public void playDuSound ()
		{
				isScreenIn = false;
				if (_audioHongbaoSound != null) {
			
						_audioHongbaoSound.Play ();
				}

				if (_audioDuSound != null) {
						_audioDuSound.Play ();
				}
		}

		public void stopSound ()
		{
				if (_audioDuSound != null) {
						_audioDuSound.Stop ();
				}

				if (_audioHongbaoSound != null) {
						_audioHongbaoSound.Stop ();
				}
		}


		void OnBecameInvisible ()
		{
				// The panel and the Associate object are only touched while they are still active.
				if (gameObj != null && gameObj.isActiveAndEnabled) {
						gameObj.SetJianDouShowHide (true);
				}

				if (AssociateObj != null && AssociateObj.activeSelf) {
						AssociateObj.SetActive (false);
				}

				stopSound ();

		}




}
