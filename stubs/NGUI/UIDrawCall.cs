// Stand-in for NGUI's UIDrawCall: the registry of draw calls. Nothing is rendered here, so both lists stay empty.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public static BetterList<UIDrawCall> activeList = new BetterList<UIDrawCall>();
	public static BetterList<UIDrawCall> inactiveList = new BetterList<UIDrawCall>();

	public Transform cachedTransform { get { return transform; } }
}
