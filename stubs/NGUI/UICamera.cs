// Stand-in for NGUI's UICamera: the event camera registry. Input reaches the game through Notify
// (OnClick, OnPress(bool), OnDrag(Vector2) sent to the touched object), as NGUI delivers it.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> s_list = new List<UICamera>();

	/// <summary>The camera and UICamera that handled the last notified event.</summary>
	public static Camera currentCamera;
	public static UICamera current;

	public LayerMask eventReceiverMask = -1;

	Camera mCamera;
	public Camera cachedCamera { get { if (mCamera == null) mCamera = GetComponent<Camera>(); return mCamera; } }

	void Awake() { s_list.Add(this); ReSortCamera(); }
	void OnDestroy() { s_list.Remove(this); }

	/// <summary>This project's own addition: orders the event cameras by camera depth, highest first.</summary>
	public static void ReSortCamera()
	{
		s_list.RemoveAll(c => c == null);
		s_list.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
	}

	static float Depth(UICamera c) { return c.cachedCamera != null ? c.cachedCamera.depth : 0f; }

	/// <summary>Sends funcName(obj) to go; the first enabled UICamera whose mask holds go's layer becomes current.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		for (int i = 0; i < s_list.Count; ++i)
		{
			UICamera c = s_list[i];
			if (c != null && c.enabled && c.gameObject.activeInHierarchy && (c.eventReceiverMask.value & (1 << go.layer)) != 0)
			{
				current = c;
				currentCamera = c.cachedCamera;
				break;
			}
		}
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
