/*
 * Creates UI frame objects from three prefabs assigned in the inspector. Each method instantiates
 * its prefab at the origin with no rotation and returns the new object. GetItemFrameObj also
 * strips optional parts from the item frame, and CreatHeroFrame parents, scales, places and shows
 * or hides the hero frame in one step.
 */
using UnityEngine;

public class UIFrame : UIController
{
	#region Var

	//道具
	public GameObject m_ItemFrameObj;
	//英雄頭像
	public GameObject m_HeroFrameObj;
	public GameObject m_SkillFrameObj;

	#endregion Var

	#region Function

	void Start()
	{

	}

	void Update()
	{

	}

	public GameObject GetItemFrameObj( bool iUseNum = false, bool iUseMask = false, bool iUseSelect = false,
		bool iUseVip = false, bool iUseSealAni = false, bool iUseUpgradeHint = false, bool iUseWarrior = false,
		bool iSelectContinuous = false)
	{
		// Each flag left false destroys that part of the new copy, so a call with all defaults
		// returns an item frame with all eight optional parts removed. DestroyImmediate removes
		// them before the caller gets the object.
		GameObject tmp_Obj = Instantiate( m_ItemFrameObj, Vector3.zero, Quaternion.identity ) as GameObject;
		UIItemFrame tmp_Item = tmp_Obj.GetComponent<UIItemFrame>();
		if (!iUseNum)
		{
			DestroyImmediate( tmp_Item.m_ItemNumLabel.gameObject );
		}
		if (!iUseMask)
		{
			DestroyImmediate( tmp_Item.m_MaskObj );
		}
		if (!iUseSelect)
		{
			DestroyImmediate( tmp_Item.m_SelectObj );
		}
		if (!iUseVip)
		{
			DestroyImmediate( tmp_Item.m_VIPObj );
		}
		if (!iUseSealAni)
		{
			DestroyImmediate( tmp_Item.m_SealAni.gameObject );
		}
		if (!iUseUpgradeHint)
		{
			DestroyImmediate( tmp_Item.m_EquipLV );
		}
		if (!iUseWarrior)
		{
			DestroyImmediate( tmp_Item.m_EquipmentIconSprite.gameObject );
		}
		if (!iSelectContinuous)
		{
			DestroyImmediate( tmp_Item.m_SelectContinuous.gameObject );
		}
		return tmp_Obj;
	}

	public GameObject GetHeroFrameObj()
	{
		// The copy is returned without a parent; the caller must attach and place it.
		GameObject tmp_Obj = Instantiate( m_HeroFrameObj, Vector3.zero, Quaternion.identity ) as GameObject;
		return tmp_Obj;
	}

	//! Creat一個HeroFrame(大小位置，父物體，是否預設顯示)
	public GameObject CreatHeroFrame(Vector3 iScale, Vector3 iPos, GameObject iParent, bool iIsShow = true)
	{
		GameObject tmp_Obj = Instantiate( m_HeroFrameObj, Vector3.zero, Quaternion.identity ) as GameObject;
		// Scale and position are set after parenting, so they are local to iParent.
		iParent.AddChild(tmp_Obj);
		tmp_Obj.transform.localScale = iScale;
		tmp_Obj.transform.localPosition = iPos;
		tmp_Obj.SetActive( iIsShow);
		return tmp_Obj;
	}

	public GameObject GetSkillFrameObj()
	{
		// Like GetHeroFrameObj, the copy is returned without a parent.
		GameObject tmp_Obj = Instantiate( m_SkillFrameObj, Vector3.zero, Quaternion.identity ) as GameObject;
		return tmp_Obj;
	}

	#endregion Function
}
