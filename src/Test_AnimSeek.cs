/*
 * Drives a bow-and-arrow shot from mouse input over NGUI panels. A release over the bow while a
 * prop is held loads the arrow, which sets isUpOK. Each later press outside the UI starts the draw
 * animation. While the button stays down, the arrow slides back and the power bar grows. The next
 * release calls fashe, which turns the pull distance into a force, picks a target and speed, and
 * hands the arrow to a Trajectory component. When that component arrives, it calls
 * gongjianComplete, which clears isUpOK so the bow must be loaded again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class Test_AnimSeek : MonoBehaviour
{
    Animation animator;
    const float kDuration = 0.13f;
    private bool init = false;
    private GameObject jianObj;
    /// <summary>
    /// This can be replaced or cleared at run time. The strongest shots aim at it, and fashe falls
    /// back to threeObj when it is null.
    /// </summary>
    public GameObject hongBaoObj;
    public GameObject tempObj;
    public GameObject threeObj;

    private float force = 0;
    private UITexture Powerbar;
    UIAssociatePanel associate;

    void Start(){
		// The lookups below use fixed child names and a fixed path under UIGamePanel. If any of
		// them is missing, the call throws during Start.
		associate = transform.Find("Associate").GetComponent<UIAssociatePanel> ();
		Debug.Log ("start");
        animator = GetComponent<Animation>();
        jianObj = transform.Find("jianObj").gameObject;

        Powerbar =GameObject.FindObjectOfType<UIGamePanel>().transform.Find("gamePanel/Anchor_right/Power/Powerbar").GetComponent<UITexture>();
    }

    /// <summary>
    /// 是否点击的是NGUI界面
    /// </summary>
	private bool isClickUI = false;
    private float m_CurTime = 0;

    /// <summary>
    /// 是否按下
    /// </summary>
    private bool isDown = false;
    /// <summary>
    /// 拉弓结束
    /// </summary>
    private bool isUpOK = false;
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
           
            if (UICamera.Raycast(Input.mousePosition))//返回是否点击到UI
            {
                // The release handler checks this flag and returns early, so a click that began on
                // the UI never loads or fires the arrow.
                isClickUI = true;
            }
            else
            {
                Debug.Log("你点击的是非NGUI");
                isClickUI = false;
                isDown = true;
                if (isUpOK)
                {
                    // 拉弓开始
                    animator.Play();
                    // A speed of 0.01 almost freezes the clip, so the draw pose is driven by the
                    // manual time step in Update rather than by playback.
                    animator[animator.clip.name].speed = 0.01f;
                    // Clearing this means fashe aims a full-power shot at threeObj unless a
                    // red-packet object has been assigned again before release.
                    hongBaoObj = null;

                    AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/Pullthebow"), Vector3.zero, 1f);
                }
            }
            
        }
        if (Input.GetMouseButtonUp(0))
        {
            isDown = false;
            // The return also skips the draw step at the bottom of Update for this frame.
            if (isClickUI) { return; }
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
           
            if (isUpOK)//如果松手后，拉弓结束了
            {
                fashe();
            }
            else
            {
                RaycastHit info;
                if (Physics.Raycast(ray, out info))
                {
					// With no props left, a release shows a tip and the arrow cannot be loaded.
					if (Constant.propCount <= 0)
                    {
                        TipsManager.Instance().OnShowTips("没有足够的道具，如何获取请点击帮助", 3f, -300);
                        return;
                    }
                    Debug.Log("hit name:" + (info.transform.parent != null ? info.transform.parent.name : info.transform.name));
                    // Only a collider whose parent is named "gongjian" loads the arrow. Any other
                    // hit just logs the prop count.
                    if (info.transform.parent != null && info.transform.parent.name.Equals("gongjian"))
                    {
                        isUpOK = true;
                        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/arrowUp"), Vector3.zero, 0.5f);
                        jianObj.transform.DOLocalMoveZ(0, 0.2f);
                    }
                    else
                    {
                        Debug.Log("Constant.propCount:" + Constant.propCount);

                    }
                    
                }
                else
				{
					if (isUpOK == false) {
						
						TipsManager.Instance ().OnShowTips ("请点击弓箭,上好弦....", 3f, 0);
					}
					return;
				}
            }
            
        }

        if (isUpOK && isDown)
        {
            // The clip advances 0.1 seconds per real second while the bow is held.
            animator[animator.clip.name].time += Time.deltaTime*0.1f;
            // The arrow retreats 0.3 units per second until it reaches z = -0.6, so a draw from z
            // = 0 takes about 2 seconds. At 60 fps each frame adds (int)(0.0167*310) = 5 to the
            // bar height, because the cast truncates the fraction.
            if (jianObj.transform.localPosition.z > -0.6f)
            {
                jianObj.transform.localPosition = new Vector3(jianObj.transform.localPosition.x, jianObj.transform.localPosition.y, jianObj.transform.localPosition.z - Time.deltaTime * 0.3f);
				Powerbar.height += (int)(Time.deltaTime * 310);
            }
        }
    }

    // 发射
    void fashe()
    {
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/jianfashe"), Vector3.zero, 0.5f);
        animator.Play();
        // A negative speed plays the clip backward at four times speed, which releases the bow
        // pose.
        animator[animator.clip.name].speed = -4;
        // Force is the pull distance over 0.6, kept between 0.5 and 1. For example, z = -0.45
        // gives 0.75, z = -0.7 gives 1, and z = -0.2 gives 0.33, which is raised to 0.5.
        force = Mathf.Abs(jianObj.transform.localPosition.z)/0.6f>1 ? 1:Mathf.Abs(jianObj.transform.localPosition.z) / 0.6f;
		if (force < 0.5f) {
			force = 0.5f;
		}
		Debug.Log ("force:" + force + " associate.force: " + associate.force);


        Trajectory tra = jianObj.AddComponent<Trajectory>();
		// Exactly 0.5 means a weak or minimal pull, which goes to tempObj at speed 4. Pulls
		// between 0.5 and 0.8 go to threeObj at speed 6. At 0.8 or more, the shot goes to
		// hongBaoObj when associate.force is at least 10, and this branch keeps Trajectory's
		// default speed.
		if(force==0.5f) {
			tra.target = tempObj;
			tra.moveSpeed = 4f;
		}else if(force>0.5f && force<0.8f){
			tra.target = threeObj;
			tra.moveSpeed = 6f;
		}else {
			if (associate.force >= 10f) {
				if (hongBaoObj == null) {
					hongBaoObj = threeObj;
				}
				tra.target = hongBaoObj;
			} else {
				tra.target = threeObj;
				tra.moveSpeed = 6f;
			}

		}
        Powerbar.height = 0;
        tra.faShe(force);
    }

    /// <summary>
    /// Trajectory calls this on arrival. It clears the loaded state and puts the arrow back at z =
    /// -3 with no rotation, ready for the next load.
    /// </summary>
    public void gongjianComplete()
    {
        isUpOK = false;
        jianObj.transform.localPosition = new Vector3(0, 0, -3);
        jianObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }

    void resetScale()
    {
        jianObj.transform.localScale = Vector3.one;
    }
}
