using System;

/// <summary>私訊名單的一位玩家(封包欄位依宣告順序)</summary>
public class WhisperData
{
	public uint RoleId;

	public string RoleName = string.Empty;

	/// <summary>1 在線, 2 離線</summary>
	public byte RoleOnline;

	/// <summary>未讀數量</summary>
	public byte RoleMsgCount;

	/// <summary>頭像 (HeadIconData ID); 名單列的頭像框顯示它, 點開私訊時再讀回</summary>
	public byte RoleIcon;

	/// <summary>等級; 名單列的頭像框顯示它</summary>
	public ushort RoleLv;
}
