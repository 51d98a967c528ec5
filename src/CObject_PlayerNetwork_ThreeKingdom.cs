/*
 * Player network handler for weapon and clothes model packets. The constructor registers both
 * handlers. Each handler drops a packet whose key matches the last one it accepted. The weapon is
 * then set directly, while the clothes go through CDataLoadThreadManager.AddLoad with
 * LoadClothComplete as the completion name.
 */
using UnityEngine;


public class CObject_PlayerNetwork_ThreeKingdom : CObject_PlayerNetwork
{
	public MsgHead m_WeaponShowMsgHead = new MsgHead();
	public MsgHead m_ClothShowMsgHead = new MsgHead();
	

	public CObject_PlayerNetwork_ThreeKingdom(CObjectActor op) : base(op)
	{
		AddPlayerMessage(PROTOCOL_TYPE.PT_PLAYER_WEAPON_MODEL.GetHashCode(),OnRecv_WeaponShow);
		AddPlayerMessage(PROTOCOL_TYPE.PT_PLAYER_CLOTHES_MODEL.GetHashCode(),OnRecv_ClothShow);
	}

	
	void OnRecv_WeaponShow( MsgHead packet )
	{
		// Only the last accepted header is kept, so keys A, A, B, A pass as A, B, A: a repeat is
		// dropped only when it comes directly after the same key.
		if (m_WeaponShowMsgHead.m_DwKeyID == packet.m_DwKeyID)
			return;
		
		m_WeaponShowMsgHead = packet;
		
		using(PS_Packet_Player_WeaponModel_NTF weapon = PS_Packet_Player_WeaponModel_NTF.Create(packet))
		{
			EWeaponAttribute attribute = (EWeaponAttribute)weapon.GetData().m_WeaponNumber;
			m_PlayerPropertyActor.GetComponent<CObjectPlayer>().SetWeapon(attribute);
		}
	}
	
	void OnRecv_ClothShow( MsgHead packet )
	{
		if (m_ClothShowMsgHead.m_DwKeyID == packet.m_DwKeyID)
			return;
		
		m_ClothShowMsgHead = packet;
		
		//cloth show
		using(PS_Packet_Player_Clothes_NTF cloth = PS_Packet_Player_Clothes_NTF.Create(packet))
		{
			// The load receives the player and the raw clothes number; LoadClothComplete then adds
			// the loaded texture to the player's gameObject.
			object[] paramList = new object[] {m_PlayerPropertyActor.GetComponent<CObjectPlayer>(),cloth.GetData().m_ClothesNumber};
			CDataLoadThreadManager.GetInstance().AddLoad(new CObject_Equipment(),"LoadClothThread",paramList, "LoadClothComplete");
		}
        CUISystem.GetInst().m_UISceneControl.CheckCameraObject(m_PlayerPropertyActor.GetComponent<CObjectPlayer>());
	}
	
	public void LoadClothComplete(object obj)
	{
		CObject_Equipment Equipment = new CObject_Equipment();
		Equipment.AddClothTexture(m_PlayerPropertyActor.GetComponent<CObjectPlayer>().gameObject, obj, 0);
	}

    void AddClothTextureComplete(object[] objArray)
    {
	}

}
