/// <summary>
/// Values start at one: Default, Stage, RandomEvent, WorldBoss; zero is unnamed.
/// </summary>
public enum EWorldMapObjType
{
    Default = 1,
    Stage,
    RandomEvent,
    WorldBoss
}
