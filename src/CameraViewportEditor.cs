using UnityEngine;

public class CameraViewportEditor : MonoBehaviour {
	Camera theCamera;
	Transform tx;
	public float upperDistance = 8.5f;// rect rt
	public float lowerDistance = 12f;// rect lb

	void Start () {
		// This debug aid removes itself on Android and iOS.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Destroy takes effect at the end of the frame; disabled, this gets no Update before it.
			enabled = false;
			Destroy(this);
		}
		else
		{
			if (!theCamera)
				theCamera = GetComponent<Camera>();
			tx = theCamera.transform;
		}
	}

	void Update ()
	{
		// Distances along the lower and upper frustum edges to the ground plane y = 0, from camera
		// height and pitch.
		lowerDistance = this.transform.position.y / 
			(Mathf.Cos(Mathf.Deg2Rad * (90 - this.transform.localEulerAngles.x - (theCamera.fieldOfView/2))));
		upperDistance = this.transform.position.y / 
			(Mathf.Cos(Mathf.Deg2Rad *(90 - this.transform.localEulerAngles.x + (theCamera.fieldOfView / 2))));
		FindCorners();
	}

	void FindCorners()
	{
		// 设置近平面的顶点位置
		Vector3[] near = GetCorners(upperDistance);
		Vector3[] far = GetCorners(lowerDistance);
		// Draws the ground footprint: top edge on the near corners, bottom edge on the far
		// corners.
		Debug.DrawLine(near[0], near[1], Color.yellow);
		Debug.DrawLine(near[1], far[3], Color.yellow);
		Debug.DrawLine(far[3], far[2], Color.yellow);
		Debug.DrawLine(far[2], near[0], Color.yellow);
	}
	
	Vector3[] GetCorners(float distance)
	{
		Vector3[] corners = new Vector3[4];
		
		float halfFOV = (theCamera.fieldOfView  * 0.5f) * Mathf.Deg2Rad;
		float aspect = theCamera.aspect;
		// The distance runs along the upper or lower frustum edge; its depth along forward is shorter.
		distance *= Mathf.Cos(halfFOV);
		
		// Half extents at that depth; with a 60 degree fov, an edge distance of 10 gives depth 8.66
		// and height 5.
		float height = distance * Mathf.Tan(halfFOV);
		float width = height * aspect;
		
		// UpperLeft
		corners[0] = tx.position - (tx.right * width);
		corners[0] += tx.up * height;
		corners[0] += tx.forward * distance;

		// UpperRight
		corners[1] = tx.position + (tx.right * width);
		corners[1] += tx.up * height;
		corners[1] += tx.forward * distance;
		
		// LowerLeft
		corners[2] = tx.position - (tx.right * width);
		corners[2] -= tx.up * height;
		corners[2] += tx.forward * distance;

		// LowerRight
		corners[3] = tx.position + (tx.right * width);
		corners[3] -= tx.up * height;
		corners[3] += tx.forward * distance;
		
		return corners;
	}
}
