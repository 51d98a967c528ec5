/*
 * Data pool table subclass whose constructor, Init and Clear are all empty.
 */
using UnityEngine;


public class CTrgStageEventDataPoolTable : CDataPoolTable 
{
	
	public CTrgStageEventDataPoolTable()
	{
	}
	
	public void Init()
	{
		
	}
	
	public void Clear()
	{
		
	}
}
