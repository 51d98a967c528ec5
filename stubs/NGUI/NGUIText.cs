// Stand-in for NGUI's NGUIText: the text alignment that UILabel keeps.
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}
}
