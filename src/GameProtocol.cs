/// <summary>
/// 場景 (主協定 4): 角色位置回報 [4, 2] 與場景物件事件 [4, 21], [4, 22], [4, 24]
/// </summary>
public enum GameProtocol : byte
{
	CharacterStatus = 4,
	CharacterStatus_UpdatePosition = 2,
	PhaseObject = 4,
	PhaseObject_Event21 = 21,
	PhaseObject_Event22 = 22,
	PhaseObject_Event24 = 24,
}
