/// <summary>
/// 角色 (主協定 2) 的子協定: 創角, 角色名稱檢查
/// </summary>
public enum EReq : byte
{
	Login_AddRole = 2,
	Login_NamePass = 4,
}
