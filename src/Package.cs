/// <summary>
/// 登入獎勵的協定編號
/// </summary>
public class Package
{
	/// <summary>
	/// These are protocol numbers on the wire. Changing a value changes what is sent.
	/// </summary>
	public enum EPackageKind : byte
	{
		ACTIVITY = 2,
	}

	public enum Activity : byte
	{
		DAILY_LOGIN = 31,		//每日登入
		CONTINUE_LOGIN = 32,	//連續登入
	}
}
