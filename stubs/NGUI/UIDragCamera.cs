// Stand-in for NGUI's UIDragCamera: passes presses and drags on this object to a UIDraggableCamera.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnPress(bool pressed)
	{
		if (enabled && draggableCamera != null) draggableCamera.OnPress(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggableCamera != null) draggableCamera.OnDrag(delta);
	}
}
