// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's widget or panel (else of a
// widget or SpriteRenderer below it).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	UIPanel mPanel;
	SpriteRenderer mSprite;
	bool mCached;

	void Cache()
	{
		mCached = true;
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		if (mWidget == null && mPanel == null)
		{
			mWidget = GetComponentInChildren<UIWidget>();
			if (mWidget == null) mSprite = GetComponentInChildren<SpriteRenderer>();
		}
	}

	public float value
	{
		get
		{
			if (!mCached) Cache();
			if (mWidget != null) return mWidget.alpha;
			if (mPanel != null) return mPanel.alpha;
			if (mSprite != null) return mSprite.color.a;
			return 1f;
		}
		set
		{
			if (!mCached) Cache();
			if (mWidget != null) mWidget.alpha = value;
			else if (mPanel != null) mPanel.alpha = value;
			else if (mSprite != null) { Color c = mSprite.color; c.a = value; mSprite.color = c; }
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

	/// <summary>Fades go from its current alpha to alpha over duration seconds.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
