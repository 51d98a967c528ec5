/// <summary>
/// 場景: 角色位置回報 [4, 2] 與場景物件事件 [10, 21], [10, 22], [10, 24] (答覆同號)
/// </summary>
public enum GameProtocol : byte
{
	CharacterStatus = 4,
	CharacterStatus_UpdatePosition = 2,
	PhaseObject = 10,
	PhaseObject_Event21 = 21,
	PhaseObject_Event22 = 22,
	PhaseObject_Event24 = 24,
}
