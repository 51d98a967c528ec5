/// <summary>
/// Trigger stage event result record.
/// </summary>
public class StrgStageEventResult
{
}
