/*
 * One post's author, text and time, with each part of the time kept in its own byte.
 */
using System;

/// <summary>公會留言板的一則留言</summary>
public class GuildMessageBoardData
{
	public uint roleId;

	public string name = string.Empty;

	public string content = string.Empty;

	/// <summary>留言時間, 年份自2000起算</summary>
	public byte Year;

	public byte Mon;

	public byte Day;

	public byte Hour;

	public byte Min;

	public byte Sec;
}
