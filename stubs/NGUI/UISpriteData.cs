// Stand-in for NGUI's UISpriteData: one sprite's place and borders in an atlas.
using System;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
}
