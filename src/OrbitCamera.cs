/*
 * Circles a camera around target. Yaw x keeps growing, smoothX and smoothY ease toward x and y,
 * and the camera sits distance units behind and one unit above target in that rotation, facing
 * along it. Start sets pitch y to 2, and only the clamp changes it afterward.
 */
using UnityEngine;

public class OrbitCamera : MonoBehaviour
{
    public Transform target;
    public float distance = 10f;
    public float x;
    public float xSpeed = 5f;
    public float y;
    public float yMaxLimit = 80f;
    public float yMinLimit = -20f;
    public float ySpeed = 120f;
    public float smoothX;
    public float smoothY;

    private void Start()
    {
        Vector3 eulerAngles = transform.eulerAngles;
        this.x = eulerAngles.y;
        this.y = 2;
        this.smoothX = eulerAngles.y;
        this.smoothY = eulerAngles.x;
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    private void Update()
    {
        if (this.target)
        {
            // Each frame yaw grows by xSpeed × 0.02 plus one degree per second: with xSpeed 5 at
            // 60 fps that is 0.1 × 60 + 1 = 7 degrees per second.
            this.x += this.xSpeed * 0.02f + 1 * Time.deltaTime;
            this.smoothX = Mathf.Lerp(this.smoothX, this.x, Time.deltaTime * 5.0f);
            this.smoothY = Mathf.Lerp(this.smoothY, this.y, Time.deltaTime * 5.0f);

            this.y = ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
            Quaternion rotation = Quaternion.Euler(this.smoothY, this.smoothX, 0);
            Vector3 position = (rotation * new Vector3(0f, 1, -distance)) + this.target.position;
            transform.rotation = rotation;
            transform.position = position;
        }
    }

    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
