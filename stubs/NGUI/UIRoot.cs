// Stand-in for NGUI's UIRoot: scales the UI so that manualHeight virtual pixels fill the screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	/// <summary>When set and the screen is narrower than manualWidth:manualHeight, the height grows so manualWidth still fits.</summary>
	public int manualWidth;

	public int activeHeight
	{
		get
		{
			int h = Mathf.Max(2, manualHeight);
			if (manualWidth > 0 && Screen.width > 0 && Screen.height > 0 && (float)Screen.width / Screen.height < (float)manualWidth / h)
				h = Mathf.RoundToInt((float)manualWidth * Screen.height / Screen.width);
			return h;
		}
	}

	void Start() { UpdateScale(false); }
	void Update() { UpdateScale(false); }

	/// <summary>One virtual pixel becomes 2/activeHeight world units, the height of an orthographic camera of size 1.</summary>
	public void UpdateScale(bool updateAnchors = true)
	{
		float s = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (ls.x != s || ls.y != s || ls.z != s) transform.localScale = new Vector3(s, s, s);
	}
}
