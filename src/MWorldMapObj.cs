/*
 * Places a world map object from its WorldData entry and builds a child anchor for its HUD; Init
 * must run first to set the ID that the placement looks up.
 */
using UnityEngine;


public class MWorldMapObj : MonoBehaviour {

	#region Constant
	public const float Map_ScaleRatio = 100f;

	public readonly Vector3 Map_OriginPos = new Vector3( -300f, 0f, -300f );

	public readonly	Vector3 HUD_AdjustRot = new Vector3( -90f, -180f, 0f );
	public readonly Vector3 HUD_UIPos = new Vector3( 0f, 3.22f, -10f );
	public readonly Vector3 HUD_UIRot = new Vector3( 45f, 0f, 0f );
	#endregion

	[HideInInspector]
	public int	m_ID;
	[HideInInspector]
	public EWorldMapObjType	m_ObjType;
	[HideInInspector]
	public GameObject	m_HUDBenchObj;
	
	
	public void	Init( int iID, EWorldMapObjType iObjType )
	{
		m_ID	=	iID;
		m_ObjType	=	iObjType;
		
		InitModelTrans();
		InitHUDPos();
	}
	
	void	InitModelTrans()
	{
		// The ID must be a key of WorldDataDic, or the lookup throws.
		WorldData	_WorldData	=	Singleton<Data>.Inst.WorldDataDic[ (ushort)m_ID ];
		
		// Data coordinates are divided by 100 and then offset by the map origin, e.g. Coord_X
		// 45000 gives 450 - 300 = 150.
		Vector3	_Pos	=	new Vector3( _WorldData.Coord_X / Map_ScaleRatio, _WorldData.Coord_Y / Map_ScaleRatio, _WorldData.Coord_Z / Map_ScaleRatio );
		Quaternion	_Rot	=	Quaternion.Euler( HUD_AdjustRot.x, _WorldData.Rotate_Y, 0f );
	
		transform.localPosition	=	Map_OriginPos + _Pos;
		transform.localRotation	=	_Rot;
	}
	
	void	InitHUDPos()
	{
		GameObject	_HUD_Adjust	=	new GameObject( "HUD_Adjust" );
		_HUD_Adjust.GiveNewParent( gameObject );
		_HUD_Adjust.transform.localRotation	=	Quaternion.Euler( HUD_AdjustRot );
		
		// The HUD anchor sits under a holder rotated by HUD_AdjustRot, at (0, 3.22, -10) and
		// tilted 45 degrees on x within that holder's space.
		m_HUDBenchObj	=	new GameObject( "HUDBench_Obj" );
		m_HUDBenchObj.GiveNewParent( _HUD_Adjust );
		
		m_HUDBenchObj.transform.localPosition	=	HUD_UIPos;
		m_HUDBenchObj.transform.localRotation	=	Quaternion.Euler( HUD_UIRot );
	}
	
}
