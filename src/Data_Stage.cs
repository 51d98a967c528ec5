/// <summary>
/// Describes stage configuration records. StageData holds a stage's map placement, prerequisites,
/// entry costs, rewards and battle settings. StageLogicData holds one phase's scene, camera, music
/// and requirement settings, and RDBFlagS holds two fixed-size flag arrays. StageData also decodes
/// its m_DeathFlag byte into seven read-only boolean properties through Function.GetFlag.
/// </summary>
public class StageData
{
    public ushort m_ID;

    public uint m_Name;

    public ushort m_StageBranchId;

    public byte m_StageType;

    public byte m_Area;

    public byte m_StagePreface;

    public byte m_HardLevel;

    public ushort m_PosX;

    public ushort m_PosY;

    public byte m_StageTypeToBigorSmall;

    public ushort m_StageSign;

    public ushort m_PreposStageSignOne;

    public ushort m_PreposStageSignTwo;

    public ushort m_StageSignCount;

    public byte m_WhatNumberIsBigStage;

    public byte m_ChallengCount;

    public uint m_StorySummary;

	
	/// <summary>
	/// This array and the other myatt-tagged arrays (3, 2, 3 and 10) have no initializer, so they
	/// start null.
	/// </summary>
	[myatt(3)]
    public FriendOfWar[] m_ArrayFriendOfWar;

    public ushort m_StageLevel;

    public ushort m_LevelOfEnter;

    public ushort m_Energy;

    public ushort m_LimitTime;

    public byte m_FirstPresentType;

    public uint m_FirstPresentId;

    public uint m_FirstPresentValue;

	[myatt(2)]
	public RewardData[] m_BonusRewardData;

	[myatt(3)]
	public RewardData[] m_ArrayShareTresure;

	[myatt(10)]
    public StageTresure[] m_ArrayTresureInfo;

    /// <summary>
    /// Seven settings are packed in this byte. Each property below reads one position with
    /// Function.GetFlag, from 1 for m_LeaveLimit through 7 for m_LvAddAndCorrect, so changing a
    /// position number changes which setting a property reports.
    /// </summary>
    public byte m_DeathFlag;

    public uint m_LoadingTip;

    public uint m_AdviceLevel;

    public byte m_PkSetting;

    public byte m_expertSetting;

    public byte m_InternalHanggingSetting;

    public byte m_MaxDistantOfClose;

    public byte m_BattleUIInfo;

    public ushort m_BUFF;

    public ushort m_BossTextrue;

    public ushort m_DialogueID;

    public uint m_TroopHealthPoints;

    public bool m_LeaveLimit
    {
        get
        {
            return Function.GetFlag(this.m_DeathFlag, 1);
        }
    }

    public bool m_IsDeathToLeave
    {
        get
        {
            return Function.GetFlag(this.m_DeathFlag, 2);
        }
    }

    public bool m_StageLVppositePlayerLv
    {
        get
        {
            return Function.GetFlag(this.m_DeathFlag, 3);
        }
    }

    public bool m_BossDeathMovie
    {
        get
        {
            return Function.GetFlag(this.m_DeathFlag, 4);
        }
    }

    public bool m_BattleStartMOvie
    {
        get
        {
            return Function.GetFlag(this.m_DeathFlag, 5);
        }
    }

    public bool m_StageResultEffect
    {
        get
        {
            return Function.GetFlag(this.m_DeathFlag, 6);
        }
    }

    public bool m_LvAddAndCorrect
    {
        get
        {
            return Function.GetFlag(this.m_DeathFlag, 7);
        }
    }
}

/// <summary>
/// Requirement fields are bytes paired with ushort parameters, except the phase, whose two
/// parameters are uints.
/// </summary>
public class StageLogicData
{
    public ushort Id;

    public ushort sceneId;

    public ushort plantId;

    public ushort phase;

    public byte LightMap;

    public byte cameraAngle;

    public ushort cameraRotation;

    public byte cameraDistance;

    public byte WideAngel;

    public ushort music;

    public ushort musicOfBoss;

    public uint MessageOfStart;

    public ushort Animation;

    public ushort PhaseEffect;

    public uint PhaseParaOne;

    public uint PhaseParaTwo;

    public byte PhaseRequirement;

    public byte SucceussRequirement;

    public ushort SuccessParameter;

    public byte FailRequirement;

    public ushort FailParameter;

    public byte ContinueRequirement;

    public ushort ContinueParameter;

    public byte BranchRequirement;

    public ushort BranceParameter;

    public ushort SuccessBranch;

    public ushort FailBranch;

    public ushort AcomplishSign;
}

/// <summary>
/// Both arrays are created at fixed sizes on construction, 376 bytes and 350 entries; nothing here
/// ties one size to the other.
/// </summary>
public class RDBFlagS
{
    public byte[] m_FlagsByteArray = new byte[376];

    public RDBFlagTmpType[] m_FlagRDBFlagTmpTypeArray = new RDBFlagTmpType[350];
}
