/// <summary>
/// <para> 這個只是測試 </para> 
/// <para> 主要測試模組加號隊型 </para> 
/// </summary>
public class TestTeam : Singleton<TestTeam>
{
	/// <summary>
	/// Holds six member IDs for testing the team layout.
	/// </summary>
	public uint[] TestMember = new uint[6];
}
