// Stand-in for NGUI's UISprite: a named sprite of a UIAtlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	/// <summary>
	/// The setter only stores the atlas here; NGUI's UISprite also takes the atlas's first sprite
	/// when no sprite name is set.
	/// </summary>
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } set { } }

	/// <summary>The sprite's borders as (left, bottom, right, top).</summary>
	public override Vector4 border
	{
		get
		{
			UISpriteData sd = GetAtlasSprite();
			return sd == null ? new Vector4(0f, 0f, 0f, 0f) : new Vector4(sd.borderLeft, sd.borderBottom, sd.borderRight, sd.borderTop);
		}
		set { }
	}

	public override void MakePixelPerfect()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd == null) base.MakePixelPerfect();
		else FitToImage(sd.width, sd.height);
	}
}
