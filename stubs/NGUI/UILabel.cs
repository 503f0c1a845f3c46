// Stand-in for NGUI's UILabel: text with a fixed glyph metric (a glyph is fontSize/2 wide and a line fontSize high).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public FontStyle fontStyle;
	public Effect effectStyle;
	public Color effectColor = new Color(0f, 0f, 0f, 1f);
	public Vector2 effectDistance = new Vector2(1f, 1f);
	public int spacingX;
	public int spacingY;

	public string text { get { return mText; } set { mText = value ?? ""; ProcessText(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; ProcessText(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; ProcessText(); } }

	/// <summary>A set width re-wraps a ResizeHeight label; other sizes stay as set.</summary>
	protected override void OnResize() { if (mOverflow == Overflow.ResizeHeight) ProcessText(); }

	/// <summary>ResizeFreely fits both sides to the text; ResizeHeight wraps at the width and fits the height.</summary>
	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		float glyph = mFontSize * 0.5f;
		string[] lines = mText.Split('\n');
		if (mOverflow == Overflow.ResizeFreely)
		{
			int longest = 0;
			for (int i = 0; i < lines.Length; ++i) longest = Mathf.Max(longest, lines[i].Length);
			mWidth = Mathf.RoundToInt(longest * glyph);
			mHeight = lines.Length * mFontSize;
			return;
		}
		int per_line = Mathf.Max(1, Mathf.FloorToInt(mWidth / Mathf.Max(glyph, 1f)));
		int count = 0;
		for (int i = 0; i < lines.Length; ++i) count += Mathf.Max(1, (lines[i].Length + per_line - 1) / per_line);
		mHeight = count * mFontSize;
	}
}
