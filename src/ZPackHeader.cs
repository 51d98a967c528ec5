using System;
using System.Text;

/// <summary>
/// A package's header: an int file count, then for each file a ushort name length, the UTF-8
/// name and the int compressed size (all little-endian). infosSize is the header's length.
/// </summary>
public class ZPackHeader
{
	public int infosSize;

	/// <summary>
	/// Null while the bytes do not yet hold the whole header.
	/// </summary>
	public ZFileInfo[] ReadInfos(byte[] iData, int iOffset, int iLength)
	{
		int end = iOffset + iLength;
		int pos = iOffset;
		if (end - pos < 4)
		{
			return null;
		}
		int count = BitConverter.ToInt32(iData, pos);
		pos += 4;
		ZFileInfo[] infos = new ZFileInfo[count];
		for (int i = 0; i < count; i++)
		{
			if (end - pos < 2)
			{
				return null;
			}
			int nameLength = BitConverter.ToUInt16(iData, pos);
			pos += 2;
			if (end - pos < nameLength + 4)
			{
				return null;
			}
			infos[i] = new ZFileInfo();
			infos[i].name = Encoding.UTF8.GetString(iData, pos, nameLength);
			pos += nameLength;
			infos[i].cmpSize = BitConverter.ToInt32(iData, pos);
			pos += 4;
		}
		infosSize = pos - iOffset;
		return infos;
	}
}
