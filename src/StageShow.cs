/*
 * Pairs a stage show kind with the arguments given to its constructor.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR


public class StageShow
{
	public EStageShow kind;

	public object[] parameters;

	public StageShow(EStageShow kind, params object[] paramList)
	{
		this.kind = kind;
		this.parameters = paramList;
	}
}
