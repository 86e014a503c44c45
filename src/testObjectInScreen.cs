using UnityEngine;

public class testObjectInScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 如果摄像机可以看到这个物体时，那么该函数会被调用
    /// </summary>
    void OnBecameVisible()
    {
        // Hides the pointer while this renderer is seen by any camera and shows it again when not;
        // a testTransform must exist in the scene.
        Debug.Log(name.ToString() + "这个物体出现在屏幕里面了");
        FindObjectOfType<testTransform>().jiandou.gameObject.SetActive(false);
    }
    /// <summary>
    /// 如果摄像机无法再看到你的物体，会调用该函数
    /// </summary>
    void OnBecameInvisible()
    {
        Debug.Log(name.ToString() + "这个物体离开屏幕里面了");
        FindObjectOfType<testTransform>().jiandou.gameObject.SetActive(true);
    }
}
