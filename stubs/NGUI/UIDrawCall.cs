// Stand-in for NGUI's UIDrawCall: the registry of draw calls. Nothing is rendered here, so no panel fills the lists.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public static BetterList<UIDrawCall> activeList = new BetterList<UIDrawCall>();
	public static BetterList<UIDrawCall> inactiveList = new BetterList<UIDrawCall>();

	public Transform cachedTransform { get { return transform; } }
}
