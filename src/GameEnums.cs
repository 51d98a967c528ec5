/// <summary>
/// Standalone enums for download progress, reward and VIP switches, compression, cube and direction
/// states, corners, line type and weather. PVPRewardDataKind is internal and, like RewardKind and
/// VipSwitch, byte-backed, so its values must fit 0 to 255. RewardTabKind starts at 101, and
/// eWeatherType ends with Max = 4 after Night = 3.
/// </summary>
public enum HttpDownloadState
{
	None = 0,
	Connecting = 1,
	Connected = 2,
	Reading = 3,
	HasRead = 4,
	Done = 5,
	Error = 6,
}

internal enum PVPRewardDataKind : byte
{
	Mix = 5,
	Time = 6,
}

public enum RewardKind : byte
{
	ClothesNum = 0,
	WeaponNum = 1,
}

public enum RewardTabKind
{
	lv = 101,
	power = 102,
	build = 103,
	martial = 104,
}

public enum VipSwitch : byte
{
	None = 0,
	Vip = 1,
	Perpaid_Android = 2,
	Perpaid_IOS = 3,
	Perpaid_MyCard = 4,
	perpaid_HK = 5,
	Pinnacle = 6,
	Pinnacle_Left = 7,
	Pinnacle_Right = 8,
	Monthly = 9,
	Monthly_Left = 10,
	Monthly_Right = 11,
	Monthly_Left_Get = 12,
	Monthly_Right_Get = 13,
	Pinnacle_Get = 14,
	SavePointActivity = 15,
	Perpaid_HK_9Card = 16,
}

public enum eCompressKind
{
	None = 0,
	LZ4 = 1,
}

public enum eCubeState
{
	Non = 0,
	OnDrag = 1,
	Up = 2,
	Down = 3,
	Error = 4,
	MoveToCenter = 5,
	MoveToLeft = 6,
	OnCenter = 7,
}

public enum eDirection
{
	Non = 0,
	Right = 1,
	Up = 2,
	Left = 3,
	Down = 4,
}

public enum eFourPoint
{
	RightUp = 0,
	RightDown = 1,
	LeftUp = 2,
	LeftDown = 3,
}

public enum eLineType
{
	Non = 0,
	Horizontal = 1,
	vertical = 2,
}

public enum eWeatherType
{
	None = 0,
	Morning = 1,
	Afternoon = 2,
	Night = 3,
	Max = 4,
}
