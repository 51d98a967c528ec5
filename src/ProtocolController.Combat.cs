/*
 * Handles the server's combat packets for roles on the stage. Each handler reads its fields from
 * the packet in call order, looks the role up in Singleton<Stage>.Inst.roles, and returns silently
 * when that role, or a skill or status ID it names, is not in the local tables. Valid actions go
 * to the role: SkillStart to cast, StopAttack, Hit for skill hits and status effects, SetState,
 * focusRole, and SetSkillCD on the role's AI. In the cast handler the trailing position is read
 * only when the target ID is not a known role, so that packet's length depends on whether the
 * target exists.
 */
using UnityEngine;
using System.Collections.Generic;


public partial class ProtocolController
{
	#region 7 - 1 角色施放技能
	/// <summary>
	/// 角色施放技能
	/// </summary>
	public void Protocol_007_001(Packet iPacket)
	{
		//技能發動者編號
		uint RoleID = iPacket.Get<uint>(0);

		//找不到StageObject
		if (!Singleton<Stage>.Inst.roles.ContainsKey(RoleID))
			return;

		//技能編號
		ushort SkillID = iPacket.Get<ushort>(0);

		//技能資料表裡找不到這個技能資料
		if (!Singleton<Data>.Inst.m_SkillData.ContainsKey(SkillID))
			return;

		//選擇模式 1.選擇指定目標攻擊 2.將面向目標攻擊
		ushort SelectMode = iPacket.Get<ushort>(0);

		//選擇模式不是已定義的模式
		if (SelectMode > 2)
			return;

		//面向角度
		ushort Angle = iPacket.Get<ushort>(0);
		//攻擊目標的編號
		uint AttackRoleID = iPacket.Get<uint>(0);

		//找不到攻擊目標時讀取目標位置
		Singleton<Stage>.Inst.roles[RoleID].SkillStart(SkillID, Angle, AttackRoleID, Singleton<Stage>.Inst.roles.ContainsKey(AttackRoleID) ? Vector3.zero : iPacket.Get<HEVector3>(HEVector3.zero).vector3);
	}
	#endregion

	#region 7 - 2 停止攻擊
	/// <summary>
	/// 停止攻擊
	/// </summary>
	public void Protocol_007_002(Packet packet)
	{
		// Fields must be read in the order the server writes them, because every Get call takes
		// the next value from the packet.
		uint RoleID = packet.Get<uint>(0);

		//找不到StageObject
		if (!Singleton<Stage>.Inst.roles.ContainsKey(RoleID))
			return;

		Singleton<Stage>.Inst.roles[RoleID].StopAttack();
	}

	#endregion

	#region 7 - 3 傳送角色
	/// <summary>
	/// 傳送角色
	/// </summary>
	public void Protocol_007_003(Packet packet)
	{
		uint RoleID = packet.Get<uint>(0);

		//找不到StageObject
		if (!Singleton<Stage>.Inst.roles.ContainsKey(RoleID))
			return;

		// The NPC and skill IDs are read only after the role check passes, so for an unknown role
		// the rest of the packet is left unread.
		ushort NPCID = packet.Get<ushort>(0);

		//找不到NPC資料表
		if (!Singleton<Data>.Inst.npcData.ContainsKey(NPCID))
			return;

		ushort SkillID = packet.Get<ushort>(0);

		//技能資料表裡找不到這個技能資料
		if (!Singleton<Data>.Inst.m_SkillData.ContainsKey(SkillID))
			return;
	}
	#endregion

	#region 7 - 4 試煉場啟動
	/// <summary>
	/// 試煉場啟動
	/// </summary>
	public void Protocol_007_004(Packet packet)
	{
		byte TrySeaID = packet.Get<byte>(0);

		// Only ID 1 has a case here, and it does nothing yet; any other ID falls through the
		// switch with no effect.
		switch (TrySeaID)
		{
			case 1:
				break;
		}

	}

	#endregion

	#region 7 - 5 遊戲玩家選入遊戲
	/// <summary>
	/// 遊戲玩家選入遊戲
	/// </summary>
	public void Protocol_007_005(Packet packet)
	{
		byte Result = packet.Get<byte>(0);

		// Only result 1 is handled; any other result leaves the packet unprocessed without a
		// message.
		switch (Result)
		{
			case 1:

				//為心跳做判斷
				if (Singleton<Stage>.Inst.player)
				{

				}

				break;
		}
	}
	#endregion

	#region 7 - 101 技能打中反應
	/// <summary>
	/// 技能打中反應
	/// </summary>
	public void Protocol_007_101(Packet iPacket)
	{
		//技能發動者編號
		uint RoleID = iPacket.Get<uint>(0);

		//找不到StageObject
		RoleController role = Singleton<Stage>.Inst.roles.ContainsKey(RoleID) ? Singleton<Stage>.Inst.roles[RoleID] : null;

		//影響技能編號
		ushort SkillID = iPacket.Get<ushort>(0);

		byte FriendlyFireCount = 0;

		//目標角色量
		byte TargetRoleCount = iPacket.Get<byte>(0);

		List<uint> TargetRoleIDs = new List<uint>();
		//目標角色反應
		for (int i = 0; i < TargetRoleCount; ++i)
		{
			//目標的角色編號
			uint TargetRoleID = iPacket.Get<uint>(0);

			//對目標的反應
			HitFlag Flag = iPacket.Get<HitFlag>(default(HitFlag));

			//對目標的實際效果
			int TargetEffect = iPacket.Get<int>(0);

			//對目標的影響時間
			uint EffectTime = iPacket.Get<uint>(0);

			//找不到StageObject
			if (!Singleton<Stage>.Inst.roles.ContainsKey(TargetRoleID))
				continue;

			if (role && role.force != Singleton<Stage>.Inst.roles[TargetRoleID].force && TargetEffect < 0)
				FriendlyFireCount++;

			TargetRoleIDs.Add(TargetRoleID);

			// The hit is applied to each known target even when the caster is not on the local
			// stage, because that lookup is only needed for the caster-side steps after the loop.
			Singleton<Stage>.Inst.roles[TargetRoleID].Hit(
				new RoleHitParas(ERoleHitKind.BeSkillAttack, Flag, TargetEffect, EffectTime, RoleID, SkillID));
		}

		if (!role)
			return;

		SkillData data;
		if (!Singleton<Data>.Inst.m_SkillData.TryGetValue(SkillID, out data))
			return;
	}
	#endregion

	#region 7 - 102 技能CD反應
	/// <summary>
	/// 技能CD反應
	/// </summary>
	public void Protocol_007_102(Packet packet)
	{
		//技能發動者編號
		uint RoleID = packet.Get<uint>(0);

		//找不到StageObject
		if (!Singleton<Stage>.Inst.roles.ContainsKey(RoleID))
			return;

		//找不到AI
		if (Singleton<Stage>.Inst.roles[RoleID].AI == null)
			return;

		//影響技能編號
		ushort SkillID = packet.Get<ushort>(0);

		//對目標的影響時間
		uint EffectTime = packet.Get<uint>(0);

		// The AI check above runs before the skill ID and cooldown are read, so a role without AI
		// leaves those fields unread.
		Singleton<Stage>.Inst.roles[RoleID].AI.SetSkillCD(SkillID, EffectTime);
	}
	#endregion

	#region 7 - 104 收到好友退場封包
	/// <summary>
	/// 收到好友退場封包
	/// </summary>
	public void Protocol_007_104(Packet packet)
	{
		UIBattle UI = UIs.GetUI<UIBattle>();
		// If the battle UI is missing or hidden, the exit time is never read and the packet is
		// ignored.
		if (UI == null || !UI.isVisible)
			return;
		uint ExitTime = packet.Get<uint>(0);
		// The raw value is scaled by 0.0001, so 20000 becomes 2.0 seconds in the value passed to
		// FriendExit.
		UI.FriendExit(ExitTime * .0001f); // do some offset here, because of the algorithm: score += (int)(gameController.BattleMultiplier / time);
	}
	#endregion

	#region 7 - 105 弱點
	/// <summary>
	/// 弱點
	/// </summary>
	public void Protocol_007_105(Packet packet)
	{
		uint RoleID = packet.Get<uint>(0);

		//找不到StageObject
		if (!Singleton<Stage>.Inst.roles.ContainsKey(RoleID))
			return;

		// An unknown focus ID sets focusRole to null, which clears any earlier focus instead of
		// keeping it.
		uint FocusRoleID = packet.Get<uint>(0);

		//找不到StageObject
		Singleton<Stage>.Inst.roles[RoleID].focusRole = Singleton<Stage>.Inst.roles.ContainsKey(FocusRoleID) ? Singleton<Stage>.Inst.roles[FocusRoleID] : null;
	}

	#endregion

	#region 7 - 106 角色狀態反應

	/// <summary>
	/// 角色狀態反應
	/// </summary>
	public void Protocol_007_106(Packet iPacket)
	{
		//角色編號
		uint RoleID = iPacket.Get<uint>(0);

		//找不到StageObject
		if (!Singleton<Stage>.Inst.roles.ContainsKey(RoleID))
			return;
		
		// The new state is read and cast straight to ERoleState with no range check, after the
		// role has been found.
		Singleton<Stage>.Inst.roles[RoleID].SetState(iPacket.Get<ERoleState>(default(ERoleState)));
	}
	#endregion

	#region 7 - 108 受到狀態影響
	/// <summary>
	/// 受到狀態影響
	/// </summary>
	public void Protocol_007_108(Packet packet)
	{
		//角色編號
		uint RoleID = packet.Get<uint>(0);

		//狀態編號
		ushort StatusID = packet.Get<ushort>(0);

		//找不到狀態表
		if (!Singleton<Data>.Inst.m_StatusData.ContainsKey(StatusID))
			return;

		//目標的角色編號
		uint TargetRoleID = packet.Get<uint>(0);

		//找不到StageObject
		if (!Singleton<Stage>.Inst.roles.ContainsKey(TargetRoleID))
			return;

		//對目標的反應
		HitFlag Flag = packet.Get<HitFlag>(default(HitFlag));

		//對目標的實際效果
		int TargetEffect = packet.Get<int>(0);

		//造成該狀態的角色編號
		uint CauseMan = packet.Get<uint>(0);

		// Status hits reuse RoleHitParas with ERoleHitKind.Status. The status ID goes where the
		// skill ID goes for skill hits, and the causing role's ID comes right after the effect
		// value.
		Singleton<Stage>.Inst.roles[TargetRoleID].Hit(new RoleHitParas(ERoleHitKind.Status, Flag, TargetEffect, CauseMan, RoleID, StatusID));
	}
	#endregion
}
