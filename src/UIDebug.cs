/// <summary>
/// Debug switches: battleLog logs battle steps, battleDialog keeps seen cutscenes playing,
/// m_IsShowLog is the device info screen's log switch.
/// </summary>
public class UIDebug
{
	public static bool battleLog = false;

	public static bool battleDialog = false;

	public static bool m_IsShowLog = false;
}
