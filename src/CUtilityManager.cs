using System.Text;
using UnityEngine;

/// <summary>
/// Helpers for cloth textures and for text.
/// </summary>
public class CUtilityManager
{
	/// <summary>
	/// The male and the female cloth of one clothes number; a clothes number whose female cloth is
	/// 0 is worn the same by both.
	/// </summary>
	public struct SClothRootIdx
	{
		public int m_iClothIDMale;
		public int m_iClothIDFemale;
	}

	/// <summary>
	/// Indexed by clothes number.
	/// </summary>
	public static SClothRootIdx[] g_WeaponRootIdx = new SClothRootIdx[0];

	/// <summary>
	/// Target gets a copy of source, or null when there is no source.
	/// </summary>
	public static void CloneTexture(Texture2D source, ref Texture2D target)
	{
		target = source == null ? null : (Texture2D)Object.Instantiate(source);
	}

	public static Texture2D GetClothIDResource(ECLOTH_ID clothID)
	{
		return Resources.Load<Texture2D>("Base/Texture/Cloth/" + clothID);
	}

	public static ECLOTH_SEX ConvertClothEType(int clothesNumber)
	{
		return g_WeaponRootIdx[clothesNumber].m_iClothIDFemale != 0 ? ECLOTH_SEX.CS_GIRL : default(ECLOTH_SEX);
	}

	/// <summary>
	/// Appends text as GB2312 (code page 936) holds it: characters it has no code for become '?'.
	/// </summary>
	public static void GetGB2312String(StringBuilder target, string text)
	{
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		Encoding gb2312 = Encoding.GetEncoding(936);
		target.Append(gb2312.GetString(gb2312.GetBytes(text)));
	}

	/// <summary>
	/// The value in at least width characters, padded on the left with pad: 7, 2, '0' gives "07".
	/// </summary>
	public string WriteInt(int value, int width, char pad)
	{
		return value.ToString().PadLeft(width, pad);
	}
}
