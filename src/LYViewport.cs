/*
 * Each LateUpdate sets this object's camera viewport to the screen rectangle that sourceCamera
 * sees between topLeft and bottomRight. It sets the orthographic size to fullSize times that
 * rectangle's height fraction. Init must run first.
 */
using UnityEngine;

public class LYViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	public void Init()
	{
		mCam = this.GetComponent<Camera>();
	}
	
	public void LateUpdate ()
	{
		if (sourceCamera == null) return;

		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftPos = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// On a 1000 by 800 screen, corners at (100,700) and (600,300) give x 0.1, y 0.375,
			// width 0.5 and height 0.5.
			Rect rect =  new Rect(topLeftPos.x / NGUITools.screenSize.x, bottomRightPos.y / NGUITools.screenSize.y,
					(bottomRightPos.x - topLeftPos.x)/ NGUITools.screenSize.x, (topLeftPos.y - bottomRightPos.y) / NGUITools.screenSize.y);
			var size = fullSize * rect.height;
			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}
			if (mCam.orthographicSize != size)
			{
				mCam.orthographicSize = size;
			}
		}
	}
}
