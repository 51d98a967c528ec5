/*
 * Data pool table subclass whose constructor, Init and Clear are all empty.
 */
using UnityEngine;


public class CStageEventDataPoolTable : CDataPoolTable 
{
	
	public CStageEventDataPoolTable()
	{
	}
	
	public void Init()
	{
		
	}
	
	public void Clear()
	{
		
	}
}
