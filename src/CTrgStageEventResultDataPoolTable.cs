/*
 * Data pool table subclass whose constructor, Init and Clear are all empty.
 */
using UnityEngine;


public class CTrgStageEventResultDataPoolTable : CDataPoolTable 
{
	
	public CTrgStageEventResultDataPoolTable()
	{
	}
	
	public void Init()
	{
		
	}
	
	public void Clear()
	{
		
	}
}
