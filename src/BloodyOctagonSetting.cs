/*
 * Holds shared state and tuning values for the Bloody Octagon event: boss health, morale, the next
 * fight time, and display values for enemy troops and morale effects. Its queries combine this
 * state with server time from Role and event status from ExploitsSetting. Switching the event on
 * through IsEventActivated asks ExploitsSetting for team info and a world-boss login message.
 */
using UnityEngine;

public class BloodyOctagonSetting : Singleton<BloodyOctagonSetting> {
	
	public enum MarkType : int
	{
		NoneMark	=	0,
		SA_03,
		SA_02,
		SA_01,
	}

	#region Conist
	public	const int		EnemyTroop_DisplayMax		=	3;

	public const ushort 	Morale_MaxValue				=	20000;
	public const ushort 	MoraleFire_EffectID			=	5154;
	public const ushort 	MoraleLv1_EffectID			=	5155;
	public const ushort 	MoraleLv2_EffectID			=	5156;
	public const ushort 	MoraleLv3_EffectID			=	5157;
	public const float	 	MoraleEffect_ScaleRatio		=	1;
	public const byte 		MoraleEffect_SortOrder		=	43;
	#endregion

	#region Public
		public	bool		m_IsEventActivated;

		/// <summary>
		/// Three boss slots; Query_BossTotalLeftHealth sums every entry of m_BossLeftHealth, so the
		/// array length sets how many bosses count.
		/// </summary>
		public	uint[]		m_BossOriginHealth			=	new uint[3];
		public	uint[]		m_BossLeftHealth			=	new uint[3];
		
		public	ushort		m_MoraleValue;
		public	System.DateTime	m_NextFightTime;
	#endregion

	
	
	public	int					HealthAdjustFillTickNum			=	100;
	public	float				HealthAdjustDisplayLength		=	1f;
	public	int					ReinforceFillTickNum			=	100;
	public	float				ReinforceDisplayLength			=	1f;
	
	public readonly Color32		EnemyTroop_DefeatColorSet		=	new Color32( 128, 128, 128, 255 );
	public readonly Color32		EnemyTroop_UndefeatColorSet 	=	new Color32( 255, 214, 180, 255 );
	/// <summary>
	/// Three ascending morale values, all below Morale_MaxValue of 20000.
	/// </summary>
	public readonly ushort[]	MoraleBonusThreshold			=	new ushort[] { 12500, 15000, 17500 };
	
	public readonly Vector3		MoraleFire_Rot					=	new Vector3( -90f, 0f, 0f );
	public readonly Vector3		MoraleEffect_Pos				=	new Vector3( 0f, 0f, -100f );
	public readonly Vector3		MoraleEffect_Rot				=	new Vector3( -90f, 0f, 0f );
	/// <summary>
	/// Holds four offsets, the same count as the m_MoraleParticle slots and the MarkType members.
	/// </summary>
	public readonly Vector3[]	MoraleEffect_PosAdjust			=	new Vector3[]
																	{
																		new Vector3( 0f, 0f, 0f ),
																		new Vector3( 0f, 0f, 0f ),
																		new Vector3( -5f, 0f, 0f ),
																		new Vector3( 20f, 0f, 0f ),
																	};
	
	/// <summary>
	/// Each pair holds a minimum and then a maximum; the Exploits variant has the shorter maximum.
	/// </summary>
	public readonly float[]		MoraleLv2_MinMaxLifeTime		=	new float[]{ 0.05f, 4.3f };
	public readonly float[]		MoraleLv2_MinMaxLifeTime_Exploits	=	new float[]{ 0.05f, 2.9f };
	
	public readonly Color32[]	MoraleLv2_EffectColorGruop		=	new Color32[]
																	{
																		new Color32( 255, 248, 216, 22 ),
																		new Color32( 255, 248, 216, 44 ),
																		new Color32( 255, 248, 216, 100 ),
																		new Color32( 255, 248, 216, 150 ),
																	};
															
	
	public float		MoraleSliderRatio	=	100f;
	public float		MoraleEntendRatio	=	100f;
	public	float		MoraleBarDivisionRatio	=	2f;
	
	public	ParticleSystem[]	m_MoraleParticle	=	new ParticleSystem[4];
	

	public	readonly	uint[]	Morale_BonusEffectText	=	new uint[]{ 0, 310080, 310081, 310082 };
	
	/// <summary>
	/// A five-minute span, paired with the standard and red countdown colours below.
	/// </summary>
	public	readonly	System.TimeSpan		EventLeftTime_ColorTime	=	new System.TimeSpan( 0, 5, 0 );
	public	readonly	Color32				EventLeftTime_STDColor	=	new Color32( 255, 255, 255, 255 );
	public	readonly	Color32				EventLeftTime_5MinColor	=	new Color32( 255, 39, 39, 255 );
	
	public	bool	IsEventActivated
	{
		get
		{
			return m_IsEventActivated;
		}
		
		// Every assignment of true, even when the flag is already true, sends the team info
		// request and the login check again; assigning false only stores the flag.
		set
		{
			m_IsEventActivated	=	value;
			
			if( m_IsEventActivated )
			{
				Singleton<ExploitsSetting>.Inst.SendProtocol_RequestTeamInfo();
				Singleton<ExploitsSetting>.Inst.CheckLoginMsg_WorldBoss();
			}
		}
	}
	

	
	//	Return:	Sec
	public	int	Query_NextFightCDSec()
	{
		// Returns 0 once server time reaches m_NextFightTime; otherwise returns the remaining span
		// rounded to whole seconds, e.g. 90.6 left gives 91.
		if( Singleton<Role>.Inst.serverDateTime >= Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime )
		{
			return 0;
		}
		else
		{
			return	Mathf.RoundToInt( (float)( Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime - Singleton<Role>.Inst.serverDateTime ).TotalSeconds );
		}
	}
	
	/// <summary>
	/// Sums m_BossLeftHealth over all slots, e.g. 500, 0 and 1200 give 1700.
	/// </summary>
	public	uint	Query_BossTotalLeftHealth()
	{
		uint	_HealthTotal	=	0;
		
		for( int i = 0; i < m_BossLeftHealth.Length; i++ )
		{
			_HealthTotal	+=	m_BossLeftHealth[i];
		}
		
		return	_HealthTotal;
	}
	
	
	/// <summary>
	/// True only when the event flag is set, ExploitsSetting reports InFightTime and some boss
	/// health remains. The checks run in that order, so the status query is skipped while the event
	/// is off.
	/// </summary>
	public	bool	Query_IsBloodyOctagonStart()
	{
		if( !m_IsEventActivated )
		{
			return false;
		}
		
		EWorldBossEventStatusType	_EventStatus	=	Singleton<ExploitsSetting>.Inst.Query_EventStatus();
		
		if( _EventStatus != EWorldBossEventStatusType.InFightTime )
		{
			return false;
		}
		
		return	Query_BossTotalLeftHealth() != 0 ? true : false;
	}
}
