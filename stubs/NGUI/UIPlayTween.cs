// Stand-in for NGUI's UIPlayTween: plays the tweens of a target object and runs onFinished once all are done.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public bool includeChildren;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UITweener[] mPlaying;

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		List<UITweener> playing = new List<UITweener>();
		// Every tweener found here plays, whatever its group, while NGUI's UIPlayTween plays only
		// tweeners whose tweenGroup matches its own.
		foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
		{
			if (!includeChildren && tw.gameObject != go) continue;
			tw.Play(forward);
			playing.Add(tw);
		}
		mPlaying = playing.ToArray();
		if (mPlaying.Length == 0) Finish();
	}

	void Update()
	{
		if (mPlaying == null) return;
		for (int i = 0; i < mPlaying.Length; ++i)
			if (mPlaying[i] != null && mPlaying[i].enabled) return;
		Finish();
	}

	void Finish()
	{
		mPlaying = null;
		EventDelegate.Execute(onFinished);
	}
}
