// Stand-in for NGUI's UIViewport: fits this camera's screen rect to the area between two anchors seen by sourceCamera.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void LateUpdate()
	{
		if (sourceCamera == null || topLeft == null || bottomRight == null) return;
		if (mCam == null) mCam = GetComponent<Camera>();
		if (mCam == null) return;
		Vector2 screen = NGUITools.screenSize;
		if (screen.x <= 0f || screen.y <= 0f) return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		Rect rect = new Rect(tl.x / screen.x, br.y / screen.y, (br.x - tl.x) / screen.x, (tl.y - br.y) / screen.y);
		mCam.rect = rect;
		mCam.orthographicSize = fullSize * rect.height;
	}
}
