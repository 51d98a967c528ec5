using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Shortcuts on objects and components (a child by path, its components, active state and local
/// transform) and the game's small rule checks.
/// </summary>
public static class Extension
{
	#region GameObject / Component

	/// <summary>
	/// The child at the path ("A/B"), or null.
	/// </summary>
	public static Transform FindChild(this GameObject iObj, string iPath)
	{
		return iObj.transform.Find(iPath);
	}

	public static Transform FindChild(this Component iComponent, string iPath)
	{
		return iComponent.transform.Find(iPath);
	}

	/// <summary>
	/// The component on the child at the path, or null when either is missing.
	/// </summary>
	public static T GetComponent<T>(this GameObject iObj, string iPath) where T : Component
	{
		Transform child = iObj.transform.Find(iPath);
		return child != null ? child.GetComponent<T>() : null;
	}

	public static T GetComponent<T>(this Component iComponent, string iPath) where T : Component
	{
		return iComponent.gameObject.GetComponent<T>(iPath);
	}

	/// <summary>
	/// The component already on the object, or a new one.
	/// </summary>
	public static T AddComponent<T>(this Component iComponent) where T : Component
	{
		T component = iComponent.GetComponent<T>();
		return component != null ? component : iComponent.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The component on the child at the path: the one already there, or a new one.
	/// </summary>
	public static T AddComponent<T>(this GameObject iObj, string iPath) where T : Component
	{
		return iObj.transform.Find(iPath).AddComponent<T>();
	}

	public static void SetActive(this Component iComponent, bool iActive)
	{
		iComponent.gameObject.SetActive(iActive);
	}

	public static void AddChild(this GameObject iParent, GameObject iChild)
	{
		iChild.transform.parent = iParent.transform;
	}

	public static void AddChild(this GameObject iParent, Component iChild)
	{
		iChild.transform.parent = iParent.transform;
	}

	public static void AddChild(this Component iParent, GameObject iChild)
	{
		iChild.transform.parent = iParent.transform;
	}

	public static void AddChild(this Component iParent, Component iChild)
	{
		iChild.transform.parent = iParent.transform;
	}

	/// <summary>
	/// Puts the object under the parent at its origin, unrotated and unscaled, renamed when a
	/// name is given.
	/// </summary>
	public static void GiveNewParent(this GameObject iObj, GameObject iParent, string iName = null)
	{
		Transform transform = iObj.transform;
		transform.parent = iParent.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		if (iName != null)
		{
			iObj.name = iName;
		}
	}

	/// <summary>
	/// GiveNewParent, and the object takes the parent's layer.
	/// </summary>
	public static void FollowParent(this GameObject iObj, GameObject iParent, string iName = null)
	{
		iObj.GiveNewParent(iParent, iName);
		iObj.layer = iParent.layer;
	}

	public static void LocalPostion(this GameObject iObj, Vector3 iPosition)
	{
		iObj.transform.localPosition = iPosition;
	}

	public static void LocalPostion(this Component iComponent, Vector3 iPosition)
	{
		iComponent.transform.localPosition = iPosition;
	}

	public static void LocalScale(this GameObject iObj, Vector3 iScale)
	{
		iObj.transform.localScale = iScale;
	}

	public static void LocalScale(this Component iComponent, Vector3 iScale)
	{
		iComponent.transform.localScale = iScale;
	}

	public static void EulerAngles(this GameObject iObj, Vector3 iAngles)
	{
		iObj.transform.localEulerAngles = iAngles;
	}

	private class ColdDownTime
	{
		public float seconds;
	}

	private static ConditionalWeakTable<UIButton, ColdDownTime> s_ColdDownTimes = new ConditionalWeakTable<UIButton, ColdDownTime>();

	/// <summary>
	/// Gives the button a cool-down: after ColdDown it stays disabled for that many seconds of
	/// real time. The MBtnColdDown component marks a button that has one.
	/// </summary>
	public static void InitColdDown(this UIButton iButton, float iSeconds = 2f)
	{
		s_ColdDownTimes.AddOrUpdate(iButton, new ColdDownTime { seconds = iSeconds });
		if (iButton.GetComponent<MBtnColdDown>() == null)
		{
			iButton.gameObject.AddComponent<MBtnColdDown>();
		}
	}

	public static void ColdDown(this UIButton iButton)
	{
		ColdDownTime time;
		if (!s_ColdDownTimes.TryGetValue(iButton, out time) || time.seconds <= 0f)
		{
			return;
		}
		iButton.isEnabled = false;
		CoroutineMgr.StartCoroutineEx(EnableAfter(iButton, time.seconds));
	}

	private static IEnumerator EnableAfter(UIButton iButton, float iSeconds)
	{
		float endTime = Time.realtimeSinceStartup + iSeconds;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
		if (iButton != null)
		{
			iButton.isEnabled = true;
		}
	}

	#endregion

	#region Values

	public static bool IsNullOrEmpty(this string iText)
	{
		return string.IsNullOrEmpty(iText);
	}

	/// <summary>
	/// The same day at the given time of day.
	/// </summary>
	public static DateTime ChangeDateTime(DateTime iTime, int iHour, int iMinute, int iSecond)
	{
		return new DateTime(iTime.Year, iTime.Month, iTime.Day, iHour, iMinute, iSecond, iTime.Kind);
	}

	/// <summary>
	/// 骨架的動畫控制器名稱 (與列舉名稱相同)
	/// </summary>
	public static string GetName(this ESkeleton iSkeleton)
	{
		return iSkeleton.ToString();
	}

	#endregion

	#region Attributes

	/// <summary>
	/// Rate attributes are kept in hundredths of a percent and shown with a % sign.
	/// </summary>
	public static bool IsShowRate(this EAdvAttribute iAttribute)
	{
		switch (iAttribute)
		{
			case EAdvAttribute.HitRate:
			case EAdvAttribute.DodgeRate:
			case EAdvAttribute.CriticalRate:
			case EAdvAttribute.CriticalMultiple:
			case EAdvAttribute.AntiCriticalRate:
			case EAdvAttribute.DamageReductionRate:
			case EAdvAttribute.BlockRate:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Each Dec attribute is shown like its Add attribute, 100 below it.
	/// </summary>
	public static bool IsShowRate(this EAttributeEffect iAttribute)
	{
		EAttributeEffect attribute = (byte)iAttribute > 100 ? (EAttributeEffect)((byte)iAttribute - 100) : iAttribute;
		switch (attribute)
		{
			case EAttributeEffect.HpRateAdd:
			case EAttributeEffect.ExAtkRateAdd:
			case EAttributeEffect.InAtkRateAdd:
			case EAttributeEffect.HitRateAdd:
			case EAttributeEffect.DodgeRateAdd:
			case EAttributeEffect.CritRateAdd:
			case EAttributeEffect.CritMultiAdd:
			case EAttributeEffect.AntiCritAdd:
			case EAttributeEffect.DamageReduRateAdd:
			case EAttributeEffect.BlockRateAdd:
			case EAttributeEffect.ExSkillHitRateAdd:
			case EAttributeEffect.InSkillHitRateAdd:
			case EAttributeEffect.GetMoreExDamage:
			case EAttributeEffect.GetMoreInDamage:
			case EAttributeEffect.GetMoreExtraDamage:
			case EAttributeEffect.GetMoreAllDamage:
			case EAttributeEffect.PVPDamageReduRateAdd:
			case EAttributeEffect.ExtraDamageRateAdd:
			case EAttributeEffect.ExtraDamageReduRateAdd:
				return true;
			default:
				return false;
		}
	}

	public static string GetAttributeText(this EAttributeEffect iAttribute)
	{
		return Function.GetAttributeText(iAttribute);
	}

	public static string GetAttributeText(AttributeEffect iEffect, string iTextColor)
	{
		return Function.GetAttributeText(iEffect.kind, iTextColor, "[CC0000]", "[227700]", iEffect.value);
	}

	#endregion

	#region Battle

	/// <summary>
	/// Idle or between actions, as BaseRoleController.m_CanUseSkill.
	/// </summary>
	public static bool CanUseAllSkill(this ERoleState iState)
	{
		return GUtil.In(iState, ERoleState.None, ERoleState.ActionCanCut);
	}

	/// <summary>
	/// A cleansing skill may also be used while knocked about or dizzy.
	/// </summary>
	public static bool CanUseRemoveSkill(this ERoleState iState)
	{
		return iState.CanUseAllSkill() || GUtil.In(iState,
			ERoleState.KnockBack,
			ERoleState.Dizzy,
			ERoleState.KnockDownWake,
			ERoleState.KnockDown,
			ERoleState.KnockUp,
			ERoleState.Suction,
			ERoleState.KnockBackByStatus);
	}

	public static bool CanBeAttack(this ERoleState iState)
	{
		return !GUtil.In(iState,
			ERoleState.ReviveWake,
			ERoleState.ChangeScene,
			ERoleState.Reviving,
			ERoleState.Dead,
			ERoleState.Static);
	}

	/// <summary>
	/// Imprisoned roles stay where they are.
	/// </summary>
	public static bool CanMove(this BitSingleFlag iFlag)
	{
		return !iFlag[(int)EStatusLimitAction.Imprison];
	}

	/// <summary>
	/// Taunted or crazed roles only attack normally.
	/// </summary>
	public static bool CanUseAllSkill(this BitSingleFlag iFlag)
	{
		return !iFlag[(int)EStatusLimitAction.Taunt] && !iFlag[(int)EStatusLimitAction.Crazy];
	}

	public static bool CanUseNormalAttack(this BitSingleFlag iFlag)
	{
		return true;
	}

	/// <summary>
	/// A crazed role has lost control of itself, also for cleansing.
	/// </summary>
	public static bool CanUseRemoveSkill(this BitSingleFlag iFlag)
	{
		return !iFlag[(int)EStatusLimitAction.Crazy];
	}

	public static EStatusLimitAction ToStatusLimitAction(this EStatusSpecEffect iEffect)
	{
		switch (iEffect)
		{
			case EStatusSpecEffect.Taunt:
				return EStatusLimitAction.Taunt;
			case EStatusSpecEffect.Crazy:
				return EStatusLimitAction.Crazy;
			case EStatusSpecEffect.Imprison:
				return EStatusLimitAction.Imprison;
			default:
				return EStatusLimitAction.None;
		}
	}

	/// <summary>
	/// Behaviours that walk the role somewhere.
	/// </summary>
	public static bool IsMoveCommand(EAIActionKind iKind)
	{
		return iKind == EAIActionKind.FallBack || iKind == EAIActionKind.Cover;
	}

	/// <summary>
	/// The normal attack skills come first, a combo of three (J1, J2, J3) for each weapon in weapon
	/// order: the weapon's J1 is 1, 4, 7 or 10 (FightUnit's SetNormalSkillID cycles 1→2→3→1).
	/// </summary>
	public static ushort GetNormalAttackID(EWeapon iWeapon)
	{
		return (ushort)(((int)iWeapon - 1) * 3 + 1);
	}

	public static bool IsFightScene(this EStage iKind)
	{
		return iKind != EStage.None && iKind != EStage.Town && iKind != EStage.CreateRole;
	}

	/// <summary>
	/// The battle result a puzzle or activity stage is left through: each activity stage asks for
	/// the settlement its own reply answers (the leave packets of BattleManager_ClientVerify's
	/// SendLeaveStage follow the same stage types); a puzzle, 10-59.
	/// </summary>
	public static ProtocolIndex GetLeaveStageProtocol(ushort iStageID)
	{
		StageData stage;
		Singleton<Data>.Inst.stageData.TryGetValue(iStageID, out stage);
		switch (stage != null ? (EStage)stage.m_StageType : EStage.None)
		{
			case EStage.ChipPlunder: return new ProtocolIndex(6, 59);
			case EStage.Activity_AtkCity: return new ProtocolIndex(20, 62);
			case EStage.Activity_BattleWL: return new ProtocolIndex(20, 67);
			case EStage.Activity_Master: return new ProtocolIndex(34, 11);
		}
		return new ProtocolIndex(10, 59);
	}

	public static List<SkillSaveData> GetBattleSkills(Appearance iAppearance, WarriorSaveData iWarrior)
	{
		return iAppearance.GetBattleSkills(iWarrior, false);
	}

	/// <summary>
	/// A count byte, then kind, level and experience of each guild building.
	/// </summary>
	public static void ReceiveServerBuildDatas(Packet iPacket, ref List<ServerBuildData> iBuilds)
	{
		if (iBuilds == null)
		{
			iBuilds = new List<ServerBuildData>();
		}
		iBuilds.Clear();
		byte count = iPacket.Get<byte>((byte)0);
		for (int i = 0; i < count; i++)
		{
			ServerBuildData build = new ServerBuildData();
			build.m_KindNum = iPacket.Get<byte>((byte)0);
			build.m_Level = iPacket.Get<byte>((byte)0);
			build.m_Exp = iPacket.Get<uint>((uint)0);
			iBuilds.Add(build);
		}
	}

	/// <summary>
	/// The killer, when a hero, calls out one of its voices.
	/// </summary>
	public static void PlayKillVoice(RoleController iAttacker)
	{
		if (iAttacker == null || iAttacker.appearance == null)
		{
			return;
		}
		HeroData hero = iAttacker.appearance.characterData as HeroData;
		if (hero == null || hero.Voice == null || hero.Voice.Length == 0)
		{
			return;
		}
		Audio.PlaySound(hero.Voice[UnityEngine.Random.Range(0, hero.Voice.Length)]);
	}

	#endregion
}
