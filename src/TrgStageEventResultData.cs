/*
 * Holds one StrgStageEventResult, which GetInstance returns; Init is empty.
 */
using UnityEngine;
using LuaInterface;

public class TrgStageEventResultData : LuaNameData
{
	private StrgStageEventResult _pInstance = new StrgStageEventResult();
	public new void Init()
	{
		
	}

	public StrgStageEventResult GetInstance()
	{
		return _pInstance;
	}
}
