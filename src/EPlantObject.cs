/// <summary>
/// Byte values from None at zero through SceneFlash at ten, consecutive.
/// </summary>
public enum EPlantObject : byte
{
	None,
	StartPoint,
	Trigger,
	Npc,
	StaticModel,
	Teleport,
	Goal,
	NpcLock,
	Guide,
	EnemyPoint,
	SceneFlash
}
