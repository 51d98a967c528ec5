/*
 * Lua table wrapper: LuaInit loads the table through the base class, then StringFillBase fills the
 * single SstageEvent instance that GetInstance returns.
 */
using UnityEngine;
using LuaInterface;

public class StageEventData : LuaNameData
{
	private SstageEvent _pInstance = new SstageEvent();

	public new void Init()
	{
	}

	public SstageEvent GetInstance()
	{
		return _pInstance;
	}

    public void LuaInit(LuaDataPool inLDP, string inFileName, string inTableName, uint initalCount)
    {
        base.LuaInit(inLDP, inFileName, inTableName, initalCount);
        CDataPoolLuaInst.StringFillBase<SstageEvent>(_pInstance, m_rTable);
    }

}
