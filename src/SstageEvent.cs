/// <summary>
/// Stage event record filled from a Lua table.
/// </summary>
public class SstageEvent
{
}
