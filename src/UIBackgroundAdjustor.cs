using UnityEngine;

public class UIBackgroundAdjustor : MonoBehaviour {
    /// <summary>
    /// Background standard width (1280).背景的标准的宽
    /// </summary>
    public float standard_width = 1280f;
	/// <summary>
	/// Background standard height (720).背景的标准的高
	/// </summary>
	public float standard_height = 720f;

    /// <summary>
    /// Runs once in Awake; the scale is not recomputed if the screen size changes later.
    /// </summary>
    void Awake() { 
        //设置背景图的大小
        SetBackgroundSize();
    }

    /// <summary>
    /// Sets the background size.设置背景的大小
    /// </summary>
    private void SetBackgroundSize()
    {
        float width = Screen.width;
        float height = Screen.height;

        //通过屏幕的宽高比判断超出屏幕的边
        if (this.transform != null)
        {
            // Stretches only the axis on which the screen is proportionally larger than 1280:720:
            // 2340x1080 (2.17 vs 1.78) scales x by 1.22, 1024x768 (1.33) scales y by 1.33.
            float pre=standard_width/standard_height;
            float con=width/height;
            float scale = 0f;
            if (con>pre)
            {
                scale=con/pre;
                this.transform.localScale = new Vector3(scale, 1, 1);
            }
            else
            {
                scale=pre/con;
                this.transform.localScale = new Vector3(1, scale, 1);
            }
        }
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
