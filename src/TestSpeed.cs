/*
 * Moves this object from pointA to pointB along a thrown arc that takes `time` seconds under
 * gravity `g`. onStart places it at pointA and picks a launch velocity, and then each FixedUpdate
 * moves it by that velocity plus the velocity gravity has added so far.
 */
using UnityEngine;

public class TestSpeed : MonoBehaviour
{

    public Transform pointA;
    public Transform pointB;

    public float time =3;
    public float g = -10;

    private Vector3 speed;
    private Vector3 Gravity;
    private float dTime;
    // Use this for initialization
    public void onStart()
    {
        transform.position = pointA.position;
        // The horizontal parts are covered evenly over `time`, and the vertical part solves dy =
        // vy*t + 0.5*g*t² for vy. For example, dy = 0, time = 3 and g = -10 give vy = 15, so the
        // object rises and lands level again after 3 seconds.
        speed = new Vector3((pointB.position.x - pointA.position.x) / time, (pointB.position.y - pointA.position.y ) / time-0.5f*g*time, (pointB.position.z - pointA.position.z) / time);
        Gravity = Vector3.zero;
    }
    //计算时间
    void FixedUpdate()
    {
        // dTime adds up the fixed steps, so Gravity.y is g times the elapsed time, which is the
        // downward velocity gained so far.
        Gravity.y = g * (dTime += Time.fixedDeltaTime);
        transform.Translate(speed * Time.fixedDeltaTime);
        transform.Translate(Gravity * Time.fixedDeltaTime);
    }
}
