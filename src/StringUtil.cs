using System.Security.Cryptography;
using System.Text;

public static class StringUtil
{
	/// <summary>
	/// 字元順序倒過來的字串
	/// </summary>
	public static string Reverse(this string iText)
	{
		char[] chars = iText.ToCharArray();
		System.Array.Reverse(chars);
		return new string(chars);
	}

	/// <summary>
	/// Text that is not a whole number gives 0.
	/// </summary>
	public static int ToInt(string iText)
	{
		int value;
		return int.TryParse(iText, out value) ? value : 0;
	}

	public static byte[] ToBytes(string iText)
	{
		return Encoding.UTF8.GetBytes(iText);
	}

	public static string ToText(byte[] iBytes)
	{
		return Encoding.UTF8.GetString(iBytes);
	}

	/// <summary>
	/// Lower-case hex of the UTF-8 text's MD5.
	/// </summary>
	public static string ToMD5(string iText)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(iText));
		StringBuilder builder = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			builder.Append(hash[i].ToString("x2"));
		}
		return builder.ToString();
	}
}
