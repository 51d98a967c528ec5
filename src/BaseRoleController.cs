/*
 * Exposes a role's data held in an Appearance, with getters falling back to defaults such as 0, an
 * empty string, EGender.Girl or a speed of 5 when none is attached. Setters write through and then
 * call protected virtual hooks, empty here, for subclasses to react; several skip both write and
 * hook when there is no appearance or the value is unchanged. State queries test the protected
 * ERoleState against fixed groups, and AddStatus and RemoveStatus keep the status id set together
 * with a bit flag of limited actions that canMove reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseRoleController : MonoBehaviourEx
{
	public EObject kind;
	
	protected ERoleState state;

	public Appearance appearance;

	public uint roleId
	{
		get
		{
			return appearance != null ? appearance.Id : 0;
		}
	}
	
	/// <summary>
	/// Compares ids, whereas isPlayerControl compares this object with the stage's player instance.
	/// </summary>
	public bool isPlayer
	{
		get
		{
			return this.roleId == Singleton<Role>.Inst.roleId;
		}
	}
	
	public bool isPlayerControl
	{
		get
		{
			return this == Singleton<Stage>.Inst.player;
		}
	}

	/// <summary>
	/// False unless the role is player-owned and the stage has an m_RoleCanControl delegate that
	/// returns true for this roleId.
	/// </summary>
	public bool fightingCanControl
	{
		get
		{
			return this.ownerIsPlayer && Singleton<Stage>.Inst.m_RoleCanControl != null && Singleton<Stage>.Inst.m_RoleCanControl(this.roleId);
		}
	}
	
	public ushort npcId
	{
		get
		{
			return appearance != null ? appearance.npcId : (ushort)0;
		}
	}

	public ushort npcStageId
	{
		get
		{
			return appearance != null ? appearance.npcStageId : (ushort)0;
		}
	}
	
	public uint plantId 
	{
		get 
		{
			return appearance != null ? appearance.plantId : 0;
		}
	}

	public uint ownerId
	{
		get
		{
			return appearance != null ? appearance.ownerId : 0;
		}
		// OnOwnerChanged runs on every set, even when the value is unchanged or no appearance
		// exists to store it.
		set
		{
			if(appearance != null)
			{
				appearance.ownerId = value;
			}
			OnOwnerChanged();
		}
	}

	/// <summary>
	/// An ownerId of 0 never counts, so an unowned role is not player-owned even when Role's roleId
	/// is also 0.
	/// </summary>
	public bool ownerIsPlayer
	{
		get
		{
			return this.ownerId != 0 && this.ownerId == Singleton<Role>.Inst.roleId;
		}
	}

	public byte star
	{
		get
		{
			return appearance != null ? appearance.star : (byte)0;
		}
	}

	public bool invalid
	{
		get
		{
			return appearance != null ? appearance.invalid : false;
		}
	}

	public EGender gender
	{
		get
		{
			return appearance != null ? appearance.gender : EGender.Girl;
		}
	}

	public byte force
	{
		get
		{
			return appearance != null ? appearance.force : (byte)0;
		}
		set
		{
			if(appearance != null)
			{
				appearance.force = value;
			}
		}
	}

	public ushort level
	{
		get
		{
			return appearance != null ? appearance.level : (ushort)0;
		}
	}

	/// <summary>
	/// Health fraction in double precision, capped at 1: 30 of 120 gives 0.25, 150 of 120 gives 1,
	/// and 0 of 0 also gives 1 because the currentHp &gt;= maxHp test comes first.
	/// </summary>
	public float hpRate
	{
		get
		{
			if(appearance == null)
			{
				return 0f;
			}
			else if(appearance.currentHp >= appearance.maxHp)
			{
				return 1f;
			}
			else if(appearance.maxHp == 0)
			{
				return 0f;
			}
			else
			{
				return (float)((double)appearance.currentHp / (double)appearance.maxHp);
			}
		}
	}

	public uint CurrentHP
	{
		get
		{
			return appearance != null ? appearance.currentHp : 0;
		}
		set
		{
			if(appearance == null)
			{
				return;
			}
			if(appearance.currentHp == value)
			{
				return;
			}
			// The ratio is taken before the write so OnHpChanged receives the old value and can
			// compare it with hpRate.
			var oriHp = this.hpRate;
			appearance.currentHp = value;
			OnHpChanged(oriHp);
		}
	}

	public uint maxHp
	{
		get
		{
			return appearance != null ? appearance.maxHp : 0;
		}
		set
		{
			if(appearance == null)
			{
				return;
			}
			if(appearance.maxHp == value)
			{
				return;
			}
			var oriHp = this.hpRate;
			appearance.maxHp = value;
			OnHpChanged(oriHp);
		}
	}

	/// <summary>
	/// The getter divides the stored value by 100, e.g. 450 reads as 4.5. The setter stores value
	/// as given, logs before the null check, and calls OnSpeedChanged even for an unchanged value.
	/// </summary>
	public float moveSpeed
	{
		get
		{
			return appearance != null ? appearance.moveSpeed * 0.01f : 5f;
		}
		set
		{
			if(UIDebug.battleLog)
			{
				Debug.LogWarning("Role [" + this.roleId + "] Change Speed [" + value + "]");
			}
			if(appearance == null)
			{
				return;
			}
			appearance.moveSpeed = value;
			OnSpeedChanged();
		}
	}

	public bool showApproach;

	public ERoleState roleState
	{
		get
		{
			return this.state;
		}
	}

	/// <summary>
	/// One bit per limited action: AddStatus sets a status's bit, RemoveStatus clears it,
	/// RemoveAllStatus zeroes them all, and canMove asks it whether moving is allowed.
	/// </summary>
	private BitSingleFlag m_LimitActionStatusFlag;
	public BitSingleFlag LimitActionStatusFlag
	{
		get
		{
			return m_LimitActionStatusFlag;
		}
	}

	public List<SkillSaveData> skills = new List<SkillSaveData>();
	public HashSet<ushort> status = new HashSet<ushort>();
	
	protected virtual void OnOwnerChanged()
	{
	}

	public virtual void MoveToPosition(Vector3 targetPosition, bool findPath, EMoveSender moveSender, Vector3[] iPaths = null)
	{
	}

	//切换造型
	public void ChangeRoleLook(ushort iDataIndex, byte iRank, EGender iGender)
	{
		// A data index of 0 selects an NPC model chosen by gender, with no rank check; otherwise
		// the index must be a hero data key and the rank 1 to 6, or the call returns with nothing
		// changed.
		if (appearance == null)
		{
			return;
		}
		EModelKind Kind = EModelKind.Hero;
		if (iDataIndex == 0)
		{
			Kind = EModelKind.Npc;
			iDataIndex = iGender == EGender.Boy ? Consts.m_NpcD_BWPlayerID : Consts.m_NpcD_BMPlayerID;
		}
		else
		{
			if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iDataIndex))
			{
				return;
			}
			if (iRank == 0 || iRank > 6)
			{
				return;
			}
		}
		// Only a change of kind, index or rank rewrites the appearance; moveSpeed and name are
		// read first and written back after the other fields, and OnAppearanceChanged runs once at
		// the end.
		if (Kind != appearance.m_ModelKind || iDataIndex != appearance.m_DataIndex || iRank != appearance.star)
		{
			float _speed = appearance.moveSpeed;
			string _name = appearance.name;
			appearance.m_ModelKind = Kind;
			appearance.m_DataIndex = iDataIndex;
			appearance.star = iRank;
			appearance.moveSpeed = _speed;
			appearance.name = _name;
			OnAppearanceChanged();
		}
	}
	
	protected virtual void OnHpChanged(float oriHp)
	{
	}
	
	protected virtual void OnSpeedChanged()
	{
	}
	
	/// <summary>
	/// Ids missing from the status data are ignored; the set holds no duplicates, and only the
	/// first attributeAdd entry's kind decides which limit bit is set.
	/// </summary>
	public virtual void AddStatus(ushort statusId, uint ownerRoleId = 0, bool updateLook = true)
	{
		StatusData statusData;
		
		if(!Singleton<Data>.Inst.m_StatusData.TryGetValue(statusId, out statusData))
		{
			return;
		}
		
		if(!this.status.Contains(statusId))
		{
			this.status.Add(statusId);
		}

		{
			var limitAction = ((EStatusSpecEffect)statusData.attributeAdd[0].kind).ToStatusLimitAction();
			this.m_LimitActionStatusFlag[(int)limitAction] = true;
		}
	}
	
	public virtual void RemoveStatus(ushort statusId)
	{
		StatusData statusData;
		
		if(!Singleton<Data>.Inst.m_StatusData.TryGetValue(statusId, out statusData))
		{
			return;
		}
		
		if(status.Contains(statusId))
		{
			status.Remove(statusId);
		}

		{
			// The bit is cleared even if another status still in the set maps to the same limit
			// action.
			var limitAction = ((EStatusSpecEffect)statusData.attributeAdd[0].kind).ToStatusLimitAction();
			this.m_LimitActionStatusFlag[(int)limitAction] = false;
		}
	}
	
	public virtual void RemoveAllStatus()
	{
		this.status.Clear ();

		this.m_LimitActionStatusFlag.flag = 0;
	}

	public byte TreasuresNum;

	public EWeapon weaponKind
	{
		get
		{
			return EWeapon.None;
		}
	}
	
	public bool isDead
	{
		get
		{
			return state.In(ERoleState.Dead);
		}
	}
	
	public float radius
	{
		get
		{
			return appearance != null ? appearance.radius : 0.0f;
		}
	}

	public float height
	{
		get
		{
			return appearance != null ? appearance.height : 0.0f;
		}
	}
	
	public bool loopAttack
	{

		get
		{
			return state.In (
				ERoleState.FreezeLoopAttack,
				ERoleState.FreezeRemoteAttack,
				ERoleState.LoopAttack,
				ERoleState.FreezeLoopAttack2
			);
		}
	}
	
	
	/// <summary>
	/// Moving needs all three: state None or LoopAttack, not dead, and the limit flag allowing
	/// movement.
	/// </summary>
	public bool canMove
	{
		get
		{
			if(!state.In(
				ERoleState.None,
				ERoleState.LoopAttack
			))
			{
				return false;
			}
			if(isDead)
			{
				return false;
			}
			if(!this.LimitActionStatusFlag.CanMove())
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Unlike canMove this ignores the limit flag; only state None or ActionCanCut and being alive
	/// count.
	/// </summary>
	public bool m_CanUseSkill
	{
		get
		{
			if(!state.In(
				ERoleState.None,
				ERoleState.ActionCanCut
			))
			{
				return false;
			}
			if(isDead)
			{
				return false;
			}

			return true;
		}
	}
	
	public bool serverLocked
	{
		
		get
		{
			return state.In(
				ERoleState.ReviveWake,
				ERoleState.Approach,
				ERoleState.ChangeScene,
				ERoleState.Reviving,
				ERoleState.Dead,
				ERoleState.KnockBack,
				ERoleState.Dizzy,
				ERoleState.KnockDownWake,
				ERoleState.KnockDown,
				ERoleState.KnockUp,
				ERoleState.Suction,
				ERoleState.KnockBackByStatus,
				ERoleState.Static
			);
		}
	}
	
	public bool m_Attacking
	{
		get
		{
			return state.In(ERoleState.Spell, 
				ERoleState.StartAction, 
				ERoleState.EndAction, 
				ERoleState.FreezeLoopAttack, 
				ERoleState.FreezeRemoteAttack, 
				ERoleState.LoopAttack, 
				ERoleState.FreezeLoopAttack2,
				ERoleState.ActionCanCut);
		}
	}

	public Vector3 m_StartPosition
	{
		get;
		set;
	}

	/// <summary>
	/// Write-only; each assignment goes straight to OnShowHUD, with no stored value to compare
	/// against.
	/// </summary>
	public  bool ShowHUD
	{
		set
		{
			this.OnShowHUD(value);
		}
	}
	protected virtual void OnShowHUD(bool iShowAll)
	{
		
	}

	public  bool ShowPrompt
	{
		set
		{
			this.OnPromptChanged(value);
		}
	}
	protected virtual void OnPromptChanged(bool iShowPrompt)
	{
		
	}
	
	public uint TitleName
	{
		get
		{
			return this.appearance != null ? appearance.TitleStrIndex : 0;
		}
	}

	public string GuildName
	{
		get
		{
			return appearance != null ? appearance.guildName : string.Empty;
		}
		set
		{
			if(appearance == null)
			{
				return;
			}
			if(appearance.guildName == value)
			{
				return;
			}
			appearance.guildName = value;
			OnGuildNameChanged();
		}
	}

	public string RoleName
	{
		get
		{
			return appearance != null ? appearance.name : string.Empty;
		}
		
		set
		{
			if(appearance == null || appearance.name == value)
			{
				return;
			}
			
			appearance.name = value;
			OnRoleNameChanged();
		}
	}

	protected virtual void OnAppearanceChanged()
	{
	}

	protected virtual void OnRoleNameChanged()
	{
	}	
	protected virtual void OnGuildNameChanged()
	{
	}	
	protected virtual void OnTitleNameChanged()
	{
	}	

	public ushort Achievement {
		get 
		{ 
			return appearance != null ? appearance.AchievementId : (ushort)0; 
		}
		set {
			if (appearance == null || appearance.AchievementId == value) {
				return;
			}
			appearance.AchievementId = value;

			OnAchievementChanged ();
		}
	}

	protected virtual void OnAchievementChanged()
	{

	}

	public byte Vip
	{
		get
		{
			return appearance != null ? appearance.Vip : (byte)0;
		}
		set
		{
			if(appearance == null || appearance.Vip == value)
			{
				return;
			}
			appearance.Vip = value;

			OnVipChanged();
		}
	}

	protected virtual void OnVipChanged ()
	{
		
	}	
	
	
	/// <summary>
	/// Linear search returning the first entry with a matching ID; on a miss iData is a new default
	/// SkillSaveData and the result is false.
	/// </summary>
	public bool GetSkillSave(ushort iSkillID, out SkillSaveData iData)
	{
		for (int i = 0; i < skills.Count; i++)
		{
			if (skills[i].ID == iSkillID)
			{
				iData = skills[i];
				return true;
			}
		}
		iData = new SkillSaveData();
		return false;
	}
}
