// Stand-in for NGUI's UIPanel: depth, alpha and sorting of the widgets below it (plain values here).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
	public int sortingOrder;
	/// <summary>This project's own addition: the sorting layer id given to the panel's draw calls.</summary>
	public int sortingLayerId;
}
