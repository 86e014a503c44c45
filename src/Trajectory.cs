/*
 * Flies an arrow toward a point `height` above its target, with that point scaled by `force`.
 * faShe records the distance at launch and starts the Shoot coroutine. Each frame, the coroutine
 * aims at the point, tilts the nose up in proportion to how much of the distance remains, and
 * steps forward without overshooting. Under 0.2 units away, it triggers the red-packet animation
 * if needed, tells the parent Test_AnimSeek the shot is done, and removes itself. target must be
 * set before faShe is called.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 轨迹路径
/// </summary>
public class Trajectory : MonoBehaviour {
	
	/// <summary>
	/// 目标
	/// </summary>
	public GameObject target;
	
	/// <summary>
	/// 飞行速度
	/// </summary>
	public float moveSpeed = 10f;
	
	/// <summary>
	/// 目标两个距离
	/// </summary>
	private float distance;
	private float height = 0.5f;

	private float force;
	
	/// <summary>
	/// 是否到达目标
	/// </summary>
	private bool isArived;
	
	/// <summary>
	/// 发射
	/// </summary>
	/// <param name="force">力度</param>
	public void faShe(float force) {
        // If a UIGamePanel exists, its prop display is refreshed as the shot starts.
        UIGamePanel game = FindObjectOfType<UIGamePanel>();
        if (game != null)
        {
            game.SetUserProps();
        }
        this.force = force;
		// This launch distance is measured to the unscaled aim point and stays fixed as the
		// denominator for the tilt.
		distance = Vector3.Distance (transform.position, new Vector3(target.transform.position.x,target.transform.position.y+height,target.transform.position.z));
		StartCoroutine (Shoot());
	}
	 
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// 射击
	/// </summary>
	/// <returns>The shoot.</returns>
	IEnumerator Shoot() {
		while(!isArived) {

			// Multiplying by force scales the world position toward the origin. With force 0.5,
			// the arrow aims at half the target's coordinates.
			Vector3 targetPosition = new Vector3(target.transform.position.x,target.transform.position.y+height,target.transform.position.z)*force;
			
			transform.LookAt(targetPosition);
			
			// When the full launch distance remains, the tilt is 20 degrees, and at half the
			// distance it is 10. The tilt shrinks to zero as the arrow closes in, which bends the
			// path into an arc.
			float angle = Mathf.Min(1,Vector3.Distance(transform.position,targetPosition)/distance)*20;
			
			transform.rotation = transform.rotation*Quaternion.Euler(Mathf.Clamp(-angle,-20,20),0,0);
			
			float currentDis = Vector3.Distance(transform.position,new Vector3(target.transform.position.x,target.transform.position.y+height,target.transform.position.z)*force);
			
			// The step is capped by the remaining distance, so a large frame time cannot carry the
			// arrow past the aim point.
			transform.Translate(Vector3.forward*Mathf.Min(moveSpeed*Time.deltaTime,currentDis));
			
			if(currentDis < 0.2f) {
                isArived = true;
                if (target.name.Equals("hongbao"))
                {
                    Debug.Log("hongbao Ok");
                    target.GetComponent<GameHongBao>().PlayAnimal();
                }
				// The arrow's parent must hold a Test_AnimSeek, or this line throws.
				transform.parent.GetComponent<Test_AnimSeek> ().gongjianComplete ();
				// Removing the component ends this coroutine along with it.
				DestroyImmediate(this.GetComponent<Trajectory>());
            }
			
			yield return null;
		}
	}
}
