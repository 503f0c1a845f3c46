/*
 * Moves this object in its local plane to follow device tilt. Each LateUpdate it scales the
 * accelerometer x and y, clamps them to a range around the start position, and eases toward that
 * target. Optional on-screen boxes show the raw readings.
 */
using UnityEngine;

public class TestAcce : MonoBehaviour
{

    public  float speed = 10f;
    public  float rate = 300f;
	public float offsetX = 200f;
    public float offsetY;
    public float angle = 45f;
    public bool needGUI;
    protected Vector3 startPos;
    protected int signX;
    protected int signY;

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.localPosition;
        // The sign of each offset is kept to flip that axis, and the offset is made positive so
        // the clamp range stays valid.
        signX = offsetX >= 0 ? 1 : -1;
        signY = offsetY >= 0 ? 1 : -1;
        offsetX = Mathf.Abs(offsetX);
        offsetY = Mathf.Abs(offsetY);
    }

    private void LateUpdate()
    {
        // For example, with acceleration.x at 0.5, angle 45 and rate 300, 0.5*45/90*300 gives 75,
        // which is inside ±200, so the target is startPos.x+75. With offsetY at 0, y never moves.
        float targetX = Mathf.Clamp(signX * Input.acceleration.x * angle / 90 * rate, -offsetX, offsetX) + startPos.x;//最大偏移幅度
        float targetY = Mathf.Clamp(signY* Input.acceleration.y * angle / 90 * rate, -offsetY, offsetY) + startPos.y;
        Vector3 targetPos = new Vector3(targetX, targetY, startPos.z);
        // Slerp clamps t to [0,1]. At 60 fps with speed 10, t is about 0.17, so each frame covers
        // about a sixth of the remaining gap.
        transform.localPosition = Vector3.Slerp(transform.localPosition, targetPos, Time.deltaTime * speed);
    }

    void OnGUI()
    {
        if(!needGUI)
            return;
        GUI.Box(new Rect(5, 5, 100, 20), string.Format("{0:0.000}", Input.acceleration.x));
        GUI.Box(new Rect(5, 30, 100, 20), string.Format("{0:0.000}", Input.acceleration.y));       
        GUI.Box(new Rect(5, 55, 100, 20), string.Format("{0:0.000}", Input.acceleration.z));
        GUI.Box(new Rect(5, 80, 200, 20), "pos:" + transform.localPosition.ToString());
    }
}
