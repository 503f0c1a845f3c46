// Stand-in for NGUI's UIProgressBar: a 0..1 value (optionally in steps) that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public Transform thumb;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.RoundToInt(mValue * (numberOfSteps - 1)) / (float)(numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value) EventDelegate.Execute(onChange);
		}
	}
}
