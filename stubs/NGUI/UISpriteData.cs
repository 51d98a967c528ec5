// Stand-in for NGUI's UISpriteData: one sprite of an atlas, by name and size.
using System;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;
}
