/// <summary>
/// 一組協定編號 [Main, Sub]; None (0, 0) 表示不送協定
/// </summary>
public struct ProtocolIndex
{
	/// <summary>
	/// The no-protocol value; compare against it with ==.
	/// </summary>
	public static readonly ProtocolIndex None = new ProtocolIndex(0, 0);
	public static readonly ProtocolIndex LeaveTown = new ProtocolIndex(4, 1);
	public static readonly ProtocolIndex WarriorMove = new ProtocolIndex(4, 2);
	public static readonly ProtocolIndex UseSkill = new ProtocolIndex(4, 6);
	public static readonly ProtocolIndex RushFinish = new ProtocolIndex(4, 8);
	public static readonly ProtocolIndex CallFriend = new ProtocolIndex(4, 9);

	public byte Main;
	public byte Sub;

	public ProtocolIndex(byte iMain, byte iSub)
	{
		Main = iMain;
		Sub = iSub;
	}

	public static bool operator ==(ProtocolIndex a, ProtocolIndex b)
	{
		return a.Main == b.Main && a.Sub == b.Sub;
	}

	public static bool operator !=(ProtocolIndex a, ProtocolIndex b)
	{
		return !(a == b);
	}

	/// <summary>
	/// Agrees with ==, so equal pairs also match as dictionary or set keys.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is ProtocolIndex && this == (ProtocolIndex)obj;
	}

	/// <summary>
	/// Main fills the high byte and Sub the low one, so UseSkill (4, 6) hashes to 1030 and no two
	/// pairs share a hash.
	/// </summary>
	public override int GetHashCode()
	{
		return (Main << 8) + Sub;
	}
}
