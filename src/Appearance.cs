using System.Collections.Generic;

/// <summary>
/// What a role on the stage looks like and is: its model (a hero or NPC row chosen by m_ModelKind
/// and m_DataIndex, drawn at star), name, side and the battle values the stage keeps for it.
/// </summary>
public class Appearance
{
	public uint Id;
	public uint ownerId;
	public EModelKind m_ModelKind;
	public ushort m_DataIndex;
	public byte star;
	public ushort level;
	public byte force;
	public string name = string.Empty;
	public EGender gender;
	public float height;
	public float radius;
	public float scale = 1f;
	public float moveSpeed;
	public uint maxHp;
	public uint currentHp;
	public ushort npcStageId;
	public uint plantId;
	public bool invalid;
	public byte Vip;
	public ushort AchievementId;
	public string guildName = string.Empty;
	public uint TitleStrIndex;
	public ENpcRank NpcRank;
	public ERankAdd rankadd;
	/// <summary>
	/// Overrides the animator controller of the model's skeleton when set.
	/// </summary>
	public string AnimControllerName;

	public Appearance()
	{
	}

	/// <summary>
	/// Name, gender, size and speed come from the hero or NPC row; heights and radii are stored
	/// in hundredths.
	/// </summary>
	public Appearance(uint iRoleID, EModelKind iKind, ushort iID)
	{
		Id = iRoleID;
		m_ModelKind = iKind;
		m_DataIndex = iID;
		CharacterData data = characterData;
		if (data == null)
		{
			return;
		}
		name = Text.Get(data.GetNameStrIndex());
		height = data.GetHeight() * 0.01f;
		radius = data.GetRadius() * 0.01f;
		moveSpeed = data.GetMoveSpeed();
		HeroData hero = data as HeroData;
		if (hero != null)
		{
			gender = (EGender)hero.Gender;
		}
		NpcData npc = data as NpcData;
		if (npc != null)
		{
			scale = npc.scale * 0.01f;
		}
	}

	/// <summary>
	/// A stage NPC: the NPC row of the NPC stage row, with its level correction as base level,
	/// its rank, faction and title.
	/// </summary>
	public Appearance(uint iRoleID, ushort iNpcStageID) : this(iRoleID, EModelKind.Npc, Singleton<Data>.Inst.npcStageData[iNpcStageID].npcId)
	{
		NpcStageData stageData = Singleton<Data>.Inst.npcStageData[iNpcStageID];
		npcStageId = iNpcStageID;
		level = stageData.levelCorrection;
		NpcRank = stageData.rank;
		rankadd = stageData.rankAdd;
		force = stageData.faction;
		TitleStrIndex = stageData.title;
		if (stageData.name != 0)
		{
			name = Text.Get(stageData.name);
		}
	}

	public Appearance(uint iRoleID, NpcAppearanceData iData) : this(iRoleID, iData.npcStageId)
	{
		plantId = iData.plantId;
		maxHp = iData.maxHp;
		currentHp = iData.currentHp;
	}

	/// <summary>
	/// A player, drawn as the hero it shows.
	/// </summary>
	public Appearance(uint iRoleID, AppearanceData iData) : this(iRoleID, EModelKind.Hero, iData.heroID)
	{
		star = iData.heroRank;
		name = iData.name;
		gender = iData.gender;
		AchievementId = iData.achievementId;
		guildName = iData.guildName;
		force = iData.force;
		moveSpeed = iData.moveSpeed;
		currentHp = iData.currentHp;
		Vip = iData.simpleAppearance.Vip;
	}

	/// <summary>
	/// The hero or NPC row; null when the table has no such row.
	/// </summary>
	public CharacterData characterData
	{
		get
		{
			if (m_ModelKind == EModelKind.Hero)
			{
				HeroData hero;
				return Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)m_DataIndex, out hero) ? hero : null;
			}
			NpcData npc;
			return Singleton<Data>.Inst.npcData.TryGetValue(m_DataIndex, out npc) ? npc : null;
		}
	}

	public ushort npcId
	{
		get
		{
			return m_ModelKind == EModelKind.Npc ? m_DataIndex : (ushort)0;
		}
	}

	public CombineModelParas m_CombineModelParas
	{
		get
		{
			CharacterData data = characterData;
			if (data == null)
			{
				return default(CombineModelParas);
			}
			CombineModelParas paras = new CombineModelParas(data.GetModelName(star), data.GetMaterialName(star), data.GetAnimatorIndex());
			if (!string.IsNullOrEmpty(AnimControllerName))
			{
				paras.AnimControllerName = AnimControllerName;
			}
			return paras;
		}
	}

	public EWeapon weapon
	{
		get
		{
			CharacterData data = characterData;
			return data != null ? data.GetWeapon() : EWeapon.None;
		}
	}

	public ushort AIID
	{
		get
		{
			CharacterData data = characterData;
			return data != null ? data.GetAIID() : (ushort)0;
		}
	}

	public ushort GrowID
	{
		get
		{
			NpcData npc = characterData as NpcData;
			return npc != null ? npc.grow : (ushort)0;
		}
	}

	/// <summary>
	/// Skill ids by battle slot: slot 0 is the normal attack.
	/// </summary>
	public ushort[] BattleSkills
	{
		get
		{
			CharacterData data = characterData;
			return data != null ? data.GetBattleSkills() : new ushort[0];
		}
	}

	/// <summary>
	/// An NPC's skills by battle slot, at the NPC's level.
	/// </summary>
	public List<SkillSaveData> GetBattleSkills()
	{
		List<SkillSaveData> skills = new List<SkillSaveData>();
		foreach (ushort id in BattleSkills)
		{
			skills.Add(new SkillSaveData(id, level));
		}
		return skills;
	}

	/// <summary>
	/// A warrior's skills by battle slot: the normal attack at level 1, slot n (1 to 5) at
	/// skillLv[n - 1], 0 where not learned. The levels come from the save data whether or not the
	/// warrior is the player's own.
	/// </summary>
	public List<SkillSaveData> GetBattleSkills(WarriorSaveData iWarrior, bool iIsSelf)
	{
		List<SkillSaveData> skills = new List<SkillSaveData>();
		ushort[] ids = BattleSkills;
		for (int i = 0; i < ids.Length; i++)
		{
			int skillLevel = 1;
			if (i > 0)
			{
				skillLevel = iWarrior.skillLv != null && i - 1 < iWarrior.skillLv.Length ? iWarrior.skillLv[i - 1] : 0;
			}
			skills.Add(new SkillSaveData(ids[i], skillLevel));
		}
		return skills;
	}
}
