/// <summary>
/// Byte conditions from None at zero through CloseUI at nine; Close jumps to ninety-nine.
/// </summary>
public enum ETeachCondition : byte
{
	None,
	Button,
	Position,
	WaitPhase,
	WaitStage,
	TakeMission,
	EndMission,
	WaitTime,
	WaitUI,
	CloseUI,
	Close = 99
}
