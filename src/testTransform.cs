/*
 * Points the on-screen arrow `jiandou` toward `target` each frame, measured against the EasyAR
 * render camera. It takes the angle between the camera's right axis and the direction to the
 * target, projects the target to the screen, and uses a cross product to tell on which side the
 * target lies. The side, the screen quadrant and whether the target is in front or behind then
 * choose between that angle and 360 minus it as the arrow's roll about z.
 */
using UnityEngine;

public class testTransform : MonoBehaviour {
    public Transform target;
    /// <summary>
    /// 箭头
    /// </summary>
    public GameObject jiandou;

    public UILabel tips;
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update()
    {
        //计算目标和摄像机的矢量
        //注意：我这里测试的函数目标和摄像机在同一水平面移动。如果你的场景存在角色和目标在不同水平面移动；就得考虑3D或者投影坐标的换算。
        Vector3 direction = target.position - FindObjectOfType<EasyAR.RenderCameraBehaviour>().transform.position;
        //计算目标与摄像机正前方的夹角（余弦定理）
        float dot = Vector3.Dot(FindObjectOfType<EasyAR.RenderCameraBehaviour>().transform.right.normalized, direction.normalized);
        //计算夹角角度
        float dotAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;
        //世界坐标转換成屏幕坐标
        Vector3 screenSpace = Camera.main.WorldToScreenPoint(target.position);
        //差乘判断方向
        Vector3 pd = Vector3.Cross(FindObjectOfType<EasyAR.RenderCameraBehaviour>().transform.forward, direction.normalized);
        // The sign of the cross product's x part splits the cases into two groups. When it is
        // exactly 0, no branch runs and the arrow keeps last frame's rotation.
        if (pd.x>0)
        {
            if (screenSpace.x < Screen.width / 2 && screenSpace.y < Screen.height / 2  && screenSpace.z > 0)
            {
                // Only the first two cases in this group mirror the angle, so 60° becomes 300° and
                // the arrow turns the other way. Each branch also puts the arrow back at world
                // zero.
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(360 - dotAngle, Vector3.forward));
                
            }
            else if (screenSpace.x > Screen.width / 2 && screenSpace.y < Screen.height / 2  && screenSpace.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(360 - dotAngle, Vector3.forward));
            }
            else if (screenSpace.x > Screen.width / 2 && screenSpace.y < Screen.height / 2  && screenSpace.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
            else if (screenSpace.x < Screen.width / 2 && screenSpace.y > Screen.height / 2 && screenSpace.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
            else if (screenSpace.x > Screen.width / 2 && screenSpace.y > Screen.height / 2  && screenSpace.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
            else if (screenSpace.x < Screen.width / 2 && screenSpace.y < Screen.height / 2  && screenSpace.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
        }
        else if (pd.x < 0)
        {
            if (screenSpace.x < Screen.width / 2 && screenSpace.y > Screen.height / 2  && screenSpace.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
            else if (screenSpace.x > Screen.width / 2 && screenSpace.y > Screen.height / 2  && screenSpace.z > 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
            else if (screenSpace.x > Screen.width / 2 && screenSpace.y < Screen.height / 2  && screenSpace.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
            else if (screenSpace.x < Screen.width / 2 && screenSpace.y < Screen.height / 2  && screenSpace.z < 0)
            {
                jiandou.transform.SetPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(dotAngle, Vector3.forward));
            }
        }
    }
}
