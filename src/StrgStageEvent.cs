/// <summary>
/// Trigger stage event record filled from a Lua table.
/// </summary>
public class StrgStageEvent
{
}
