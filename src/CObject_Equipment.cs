/*
 * Loading steps for a player's clothes and weapon effect. Each method unpacks a params array,
 * resolves textures or mesh parts, and queues the results with CDataLoadThreadManager.AddMainLoad
 * under a completion method name.
 */
using System.Text;
using UnityEngine;

public partial class CObject_Equipment
{
	/// <summary>
	/// Expects paramList[0] to be a CObjectPlayer and paramList[1] a PS_Packet_Player_Clothes_NTF;
	/// any other types throw InvalidCastException. The clothes number must be a valid index into
	/// g_WeaponRootIdx.
	/// </summary>
	public void AddClothTextureThread(params object[] paramList)
	{

		//player
		CObjectPlayer p1 = (CObjectPlayer)paramList[0];
		PS_Packet_Player_Clothes_NTF cloth = (PS_Packet_Player_Clothes_NTF)paramList[1];

		GameObject playerModel = p1.GetCurrentModel();
		Texture2D[] ClothTexture = new Texture2D[2];


		int clothId = cloth.GetData().m_ClothesNumber;
		CUtilityManager.CloneTexture(
			CUtilityManager.GetClothIDResource((ECLOTH_ID)CUtilityManager.g_WeaponRootIdx[clothId].m_iClothIDMale)
			, ref ClothTexture[0]);

		// Slot 1 gets the female texture only when ConvertClothEType returns CS_GIRL; otherwise
		// both slots hold the male texture.
		if (CUtilityManager.ConvertClothEType(cloth.GetData().m_ClothesNumber) == ECLOTH_SEX.CS_GIRL)
		{
			CUtilityManager.CloneTexture(
				CUtilityManager.GetClothIDResource((ECLOTH_ID)CUtilityManager.g_WeaponRootIdx[clothId].m_iClothIDFemale)
				, ref ClothTexture[1]);
		}
		else
			ClothTexture[1] = ClothTexture[0]; ;

		CUtilityManager utility = new CUtilityManager();
		StringBuilder strx = new StringBuilder(30);
		CUtilityManager.GetGB2312String(strx, utility.WriteInt(clothId, 2, '0'));

		object[] ParamList = new object[] {p1,ClothTexture, strx.ToString()};   
		CDataLoadThreadManager.GetInstance().AddMainLoad(obj,"AddClothTextureComplete",ParamList);

	}
	
	/// <summary>
	/// paramList[1] must be a boxed uint and paramList[2] a boxed Color. Unboxing needs the exact
	/// type, so a boxed int in slot 1 throws.
	/// </summary>
	public void AddEffectThread(params object[] paramList)
	{
		//player
		CObjectPlayer p1 = (CObjectPlayer)paramList[0];
		uint effectID = (uint)paramList[1];
		UnityEngine.Color _bladeColor = (UnityEngine.Color)paramList[2];

		CSoundClipMgr.CSoundClip _atkSwordSwing = new CSoundClipMgr.CSoundClip();

		IWeapon	_Blade = null;
		IWeapon _Blade2 = null;
		StringBuilder strName = new StringBuilder(40);
		strName.Remove(0, strName.Length);
		strName.Append("Base/Prefab/Weapon/");

		GameObject _BodyModel = p1.GetCurrentModel();

		// Resolves in two steps: the effect id, as an EWeaponAttribute, gives WeaponData, and its
		// m_wWeaponEffectType indexes the NewWeaponData that supplies the equip type, the prefab
		// name and the animation path.
		WeaponData waponDate = CWeaponDataManager.GetInst().GetWeaponData((EWeaponAttribute)effectID);
		NewWeaponData _waponData = CWeaponDataManager.GetInst().GetWeaponByIndex(waponDate.m_wWeaponEffectType);

		EEquipItem _Equip = _waponData.m_enEquipType;
		strName.Append(_waponData.m_strPrefabName);

		// Both blades come from the same prefab path, with part indices 0 and 1.
		_fileMng.CloneMeshPart(ref _Blade, strName.ToString(), _Equip, 0);
		_fileMng.CloneMeshPart(ref _Blade2, strName.ToString(), _Equip, 1);

		object[] objarr = new object[] { p1, _Blade, _Blade2, _bladeColor, _atkSwordSwing, _waponData.m_strWeaponAniPath };
		CDataLoadThreadManager.GetInstance().AddMainLoad(PObject, "AddEffectWeapon", objarr);

		if (CDataDefine.CONST_FILE_MGR_CHECK_LOAD) { Debug.Log("CObjectPlayer::addEffectWeapon End"); }
	}
	
	public UnityEngine.Object prefab = null;
	public UnityEngine.Object PObject = null;

	public void LoadCompleteEffect(object obj)
	{
	}
	
	public void LoadCompleteCondition(object obj)
	{
	}
	
}
