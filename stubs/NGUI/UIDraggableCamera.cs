// Stand-in for NGUI's UIDraggableCamera: a scroll-view camera moved by drags and kept over the
// widgets of rootForBounds. onPress, onDrag, IsDraging, GetCameraOffset and CalculateBounds are
// this project's own additions.
using System;
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
	/// <summary>How far a drag moves the camera on each axis (0 locks the axis).</summary>
	public Vector2 scale = new Vector2(1f, 1f);
	public Action<bool> onPress;
	public Action onDrag;

	Bounds mBounds;
	bool mPressed;

	public bool IsDraging { get { return mPressed; } }

	public void OnPress(bool pressed)
	{
		if (!pressed && !mPressed) return;
		if (pressed && (!enabled || !gameObject.activeInHierarchy)) return;
		mPressed = pressed;
		if (pressed)
		{
			SpringPosition sp = GetComponent<SpringPosition>();
			if (sp != null) sp.enabled = false;
			CalculateBounds();
		}
		if (onPress != null) onPress(pressed);
		if (!pressed && rootForBounds != null)
		{
			CalculateBounds();
			ConstrainToBounds(false);
		}
	}

	/// <summary>The content follows the finger, so the camera moves against the drag.</summary>
	public void OnDrag(Vector2 delta)
	{
		if (!enabled || !mPressed) return;
		transform.localPosition += new Vector3(-delta.x * scale.x, -delta.y * scale.y, 0f);
		if (onDrag != null) onDrag();
	}

	public Bounds CalculateBounds()
	{
		mBounds = rootForBounds != null ? NGUIMath.CalculateRelativeWidgetBounds(rootForBounds) : new Bounds(Vector3.zero, Vector3.zero);
		return mBounds;
	}

	/// <summary>
	/// How far the camera's view lies beyond the content bounds (as last calculated; a press
	/// recalculates them), in rootForBounds' space: y > 0 past
	/// the top, y < 0 past the bottom (x: > 0 past the right, < 0 past the left).
	/// </summary>
	public Vector3 GetCameraOffset()
	{
		Vector2 shift = ConstrainShift();
		return new Vector3(-shift.x, -shift.y, 0f);
	}

	/// <summary>Moves the camera back over the content, at once or with a SpringPosition.</summary>
	public bool ConstrainToBounds(bool immediate)
	{
		Vector2 shift = ConstrainShift();
		if (shift.x == 0f && shift.y == 0f) return false;
		Vector3 world_shift = rootForBounds.TransformPoint(new Vector3(shift.x, shift.y, 0f)) - rootForBounds.TransformPoint(Vector3.zero);
		Vector3 target = transform.position + world_shift;
		if (immediate)
		{
			SpringPosition sp = GetComponent<SpringPosition>();
			if (sp != null) sp.enabled = false;
			transform.position = target;
		}
		else
		{
			SpringPosition sp = SpringPosition.Begin(gameObject, target, 13f);
			sp.worldSpace = true;
		}
		return true;
	}

	/// <summary>
	/// The move that brings the view inside the bounds on the axes the camera scrolls. Content
	/// smaller than the view is pinned to the view's top (vertical) or left (horizontal) edge.
	/// </summary>
	Vector2 ConstrainShift()
	{
		if (rootForBounds == null) return Vector2.zero;
		Camera cam = GetComponent<Camera>();
		float half_h = cam != null ? cam.orthographicSize : 0f;
		float half_w = cam != null ? half_h * cam.aspect : 0f;
		Vector3 c = transform.position;
		Vector3 a = rootForBounds.InverseTransformPoint(new Vector3(c.x - half_w, c.y - half_h, c.z));
		Vector3 b = rootForBounds.InverseTransformPoint(new Vector3(c.x + half_w, c.y + half_h, c.z));
		Vector3 view_min = new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), 0f);
		Vector3 view_max = new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), 0f);
		Vector2 shift = Vector2.zero;
		if (scale.x != 0f) shift.x = AxisShift(view_min.x, view_max.x, mBounds.min.x, mBounds.max.x, true);
		if (scale.y != 0f) shift.y = AxisShift(view_min.y, view_max.y, mBounds.min.y, mBounds.max.y, false);
		return shift;
	}

	static float AxisShift(float view_min, float view_max, float min, float max, bool pin_min)
	{
		if (max - min < view_max - view_min) return pin_min ? min - view_min : max - view_max;
		if (view_min < min) return min - view_min;
		if (view_max > max) return max - view_max;
		return 0f;
	}
}
