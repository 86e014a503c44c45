using UnityEngine;

/// <summary>
/// Turns the camera with the phone's gyroscope.
/// </summary>
public class GyroCtrl : MonoBehaviour
{
    void Start()
    {
        Input.gyro.enabled = true;
    }

    void Update()
    {
        // The gyroscope is right-handed with the phone lying flat; Unity is left-handed with the
        // camera looking ahead.
        Quaternion attitude = Input.gyro.attitude;
        transform.localRotation = Quaternion.Euler(90f, 0f, 0f) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
    }
}
