// Stand-in for NGUI's UILabel: keeps its text and how it would be drawn.
using UnityEngine;

/// <summary>
/// fontSize keeps any value here, where NGUI clamps it to 0..256; setting text only stores it and
/// never resizes the widget.
/// </summary>
public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	[SerializeField] string m_Text = "";
	[SerializeField] int m_FontSize = 16;
	[SerializeField] Effect m_EffectStyle = Effect.None;
	[SerializeField] Color m_EffectColor = Color.black;
	[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, 1f);
	[SerializeField] Color m_GradientTop = Color.white;
	[SerializeField] Color m_GradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] NGUIText.Alignment m_Alignment = NGUIText.Alignment.Automatic;

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	public int fontSize
	{
		get { return m_FontSize; }
		set { m_FontSize = value; }
	}

	public Effect effectStyle
	{
		get { return m_EffectStyle; }
		set { m_EffectStyle = value; }
	}

	public Color effectColor
	{
		get { return m_EffectColor; }
		set { m_EffectColor = value; }
	}

	public Vector2 effectDistance
	{
		get { return m_EffectDistance; }
		set { m_EffectDistance = value; }
	}

	public Color gradientTop
	{
		get { return m_GradientTop; }
		set { m_GradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return m_GradientBottom; }
		set { m_GradientBottom = value; }
	}

	public NGUIText.Alignment alignment
	{
		get { return m_Alignment; }
		set { m_Alignment = value; }
	}
}
