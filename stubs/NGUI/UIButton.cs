// Stand-in for NGUI's UIButton: the sprite shown in the normal state and the object it colours.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public string normalSprite;
	public GameObject tweenTarget;

	void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }
}
