/*
 * Lua table wrapper: LuaInit loads the table through the base class, then StringFillBase fills the
 * single StrgStageEvent that GetInstance returns; Init does nothing.
 */
using UnityEngine;
using LuaInterface;

public class TrgStageEventData : LuaNameData
{
	private StrgStageEvent _pInstance = new StrgStageEvent();
	
	public new void Init()
	{}
	
	public StrgStageEvent GetInstance()
	{
		return _pInstance;
	}

    public void LuaInit(LuaDataPool inLDP, string inFileName, string inTableName, uint initalCount)
    {
        base.LuaInit(inLDP, inFileName, inTableName, initalCount);
        CDataPoolLuaInst.StringFillBase<StrgStageEvent>(_pInstance, m_rTable);
    }
}
