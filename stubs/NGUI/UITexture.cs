// Stand-in for NGUI's UITexture: a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Vector4 mBorder;

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public override Vector4 border { get { return mBorder; } set { mBorder = value; } }

	public override void MakePixelPerfect()
	{
		if (mTexture == null) base.MakePixelPerfect();
		else FitToImage(mTexture.width, mTexture.height);
	}
}
