/*
 * Drives one enemy troop entry in the Bloody Octagon view. It switches fog, the defeat label, tint
 * and animations between defeated and undefeated states, and fills the name and description text
 * from stage data. It also swaps and resizes troop sprites and animation prefixes by sprite name
 * series.
 */
using UnityEngine;

public class MBloody_EnemyInfoComponent : MonoBehaviour {
	
	public	UISprite			m_SpriteEnemyLeader;
	public	UISprite[] 			m_SpriteEnemyGroup;
	public	UISpriteAnimation[]	m_SAEnemyGroup;
	public	GameObject			m_MaskFog;
	public	GameObject			m_DefeadWord;
	
	public	UILabel				m_EnemyName;
	public	UILabel				m_EnemyDescribe;
	
	public	UILabel				m_EnemyHealthRatio;
	public	UISlider			m_EnemyHealthBar;
	public	UILabel				m_QALabel_EnemyHealthDetail;
	
	public	UISpriteSyncC		m_SpriteSync;
	
	
	//	SetEnemyUndefeated
	public	void	SetEnemyUndefeated()
	{
		m_MaskFog.SetActive( false );
		m_DefeadWord.SetActive( false );
		m_SpriteSync.SetColor( Singleton<BloodyOctagonSetting>.Inst.EnemyTroop_UndefeatColorSet );
		
		SetAnimationEnableStat( true );
	}
	
	
	//	SetEnemyDefeated
	public	void	SetEnemyDefeated()
	{
		m_MaskFog.SetActive( true );
		m_DefeadWord.SetActive( true );
		m_SpriteSync.SetColor( Singleton<BloodyOctagonSetting>.Inst.EnemyTroop_DefeatColorSet );
		
		SetAnimationEnableStat( false );
	}
	
	
	//	SetEnemyNameAndDesc
	public	void	SetEnemyNameAndDesc( StageData iStageData )
	{
		m_EnemyName.text		=	Text.Get( iStageData.m_Name );
		m_EnemyDescribe.text	=	Text.Get( iStageData.m_StorySummary );
	}
	
	
	//	SetEnemySprite
	public	void	SetEnemySprite( string iSpriteName, float iLeaderScaleRatio, float iGroupScaleRatio )
	{
		// Every sprite is first resized to its current atlas size times the ratio, so sizes update
		// even when the sprite name is left alone below.
		for( int i = 0; i < m_SpriteEnemyGroup.Length; i++ )
		{
			SetSpriteRatio( ref m_SpriteEnemyGroup[i], iGroupScaleRatio );
		}
		SetSpriteRatio( ref m_SpriteEnemyLeader, iLeaderScaleRatio );
		
		
		// The series prefix is the name without its last character, e.g. both name1 and name2 give
		// name; iSpriteName must not be empty.
		string	_Prefix	=	iSpriteName.Substring( 0, iSpriteName.Length - 1 );
		
		string	_GroupSpriteName	=	m_SpriteEnemyGroup[0].spriteName;
		string	_SpriteName_InGroup	=	_GroupSpriteName.Substring( 0, _GroupSpriteName.Length - 1 );
		
		if( _Prefix.Equals( _SpriteName_InGroup ) )
		{
			D.LogWarning( "SpriteName is same series, return." );
			return;
		}
		
		// Only the group sprites take the new name. They are resized again because the new atlas
		// sprite may differ in size, and the leader keeps its sprite name.
		for( int i = 0; i < m_SpriteEnemyGroup.Length; i++ )
		{
			m_SpriteEnemyGroup[i].spriteName	=	iSpriteName;
			SetSpriteRatio( ref m_SpriteEnemyGroup[i], iGroupScaleRatio );
		}
	}
	
	
	public	void	SetAnimationNamePrefix( string iSpriteName )
	{
		// Stores the prefix (the name minus its last character) on every animation; nothing
		// changes when the first animation already uses that prefix.
		string	_Prefix	=	iSpriteName.Substring( 0, iSpriteName.Length - 1 );
		
		if( _Prefix.Equals( m_SAEnemyGroup[0].namePrefix ) )
		{
			D.LogWarning( "SA is Equals, return." );
			return;
		}
		
		for( int i = 0; i < m_SAEnemyGroup.Length; i++ )
		{
			m_SAEnemyGroup[i].namePrefix	=	_Prefix;
		}
	}
	
	private	void	SetSpriteRatio( ref UISprite iSprite, float iScaleRatio )
	{
		// E.g. a 64x48 atlas sprite at a ratio of 1.5 becomes 96x72.
		iSprite.width	=	Mathf.RoundToInt( iSprite.GetAtlasSprite().width * iScaleRatio );
		iSprite.height	=	Mathf.RoundToInt( iSprite.GetAtlasSprite().height * iScaleRatio );
	}
	
	private	void	SetAnimationEnableStat( bool iStat )
	{
		if( m_SAEnemyGroup.Length > 0 )
		{
			for( int i = 0; i < m_SAEnemyGroup.Length; i++ )
			{
				m_SAEnemyGroup[i].enabled	=	iStat;
			}
		}
	}
}
