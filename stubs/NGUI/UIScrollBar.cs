// Stand-in for NGUI's UIScrollBar: a progress bar whose bar size is the visible fraction.
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
	[SerializeField] float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}
