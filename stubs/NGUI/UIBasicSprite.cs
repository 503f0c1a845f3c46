// Stand-in for NGUI's UIBasicSprite: the drawing type and fill of sprites and textures.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	/// <summary>Focus is this project's own addition to NGUI's types.</summary>
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced, Focus }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	public Type type { get { return mType; } set { mType = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	/// <summary>Simple and filled images take the pixel size of their image; the others keep theirs.</summary>
	protected void FitToImage(int image_width, int image_height)
	{
		base.MakePixelPerfect();
		if (mType != Type.Simple && mType != Type.Filled) return;
		mWidth = image_width;
		mHeight = image_height;
		OnResize();
	}
}
