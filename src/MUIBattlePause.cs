/*
 * Drives the battle pause panel. Click_Update copies the current Setting values into the quality
 * and particle toggles and the sound and music marks, and starts a short click lock. The leave and
 * resume handlers ignore clicks until that lock has passed, hide the panel through its alpha and
 * unpause the battle. The other handlers write the player's choice straight into Setting.
 */
using UnityEngine;

public class MUIBattlePause : MonoBehaviour
{
	[SerializeField]private UIToggle[] Quality;
	[SerializeField]private UIToggle[] ParticleToggle;
	[SerializeField]private UISprite m_soundMark;
	[SerializeField]private UISprite m_musicMark;
	[SerializeField]private UIPanel m_PausePanel;
	/// <summary>
	/// The setter clamps zero or negative values to 0, so the stored lock is never negative.
	/// </summary>
	public float m_Pause_Lock
	{
		 get
		{
			 return m_Pause_Lock_Time;
		}
		 set
		{
			 if(value<=0)
			{
				 m_Pause_Lock_Time = 0;
			}
			else
			{
				 m_Pause_Lock_Time = value;
			}
		}
	}
	private float m_Pause_Lock_Time;
	/// <summary>
	/// Seconds that leave and resume clicks stay blocked after Click_Update.
	/// </summary>
	private float m_Pause_Lock_MAX = 0.5f;
	/// <summary>
	/// Shows or hides the panel only through its alpha, so the panel's GameObject stays active
	/// either way.
	/// </summary>
	public bool m_Show_Pause
	{
		get
		{
			return m_Show_Pause_HIDE;
		}
		set
		{
			if(value)
			{
				m_PausePanel.alpha = 1;
			}
			else
			{
				m_PausePanel.alpha = 0;
			}
			m_Show_Pause_HIDE = value;
		}
	}
	private bool m_Show_Pause_HIDE;
    public void Click_Update()
    {
		// Uses real time, which is not scaled by Time.timeScale. For example, at 12.0 seconds the
		// lock ends at 12.5.
		m_Pause_Lock = Time.realtimeSinceStartup + m_Pause_Lock_MAX;
        switch (Singleton<Setting>.Inst.quality)
        {
            case EQuality.High:
				// Toggle index 2 is High, 1 is Medium and 0 is Low.
				Quality[2].value = true;
                break;
            case EQuality.Medium:
                Quality[1].value = true;
                break;
            case EQuality.Low:
				Quality[0].value = true;
                break;
            default:
                break;
        }
		if( Singleton<Setting>.Inst.effectEnable)
		{
			ParticleToggle[0].value = true;
		}else
		{
			ParticleToggle[1].value = true;
		}
		// The mark is visible when the sound is off.
		m_soundMark.enabled = Singleton<Setting>.Inst.soundEnable?false:true;
		m_musicMark.enabled = Singleton<Setting>.Inst.musicEnable?false:true;
    }
	/// <summary>
	/// Only hides the panel. Passing true does nothing.
	/// </summary>
	public void PausePanel_Show(bool i_Show)
	{
		if(!i_Show)
		{
			m_PausePanel.alpha = 0;
		}
	}
	public void OnClick_LevelGame()
	{
		if(m_Pause_Lock>Time.realtimeSinceStartup)
		{
			return;
		}
		// Leaving is allowed only while the stage is in the Normal state.
		if (Singleton<Stage>.Inst.state != EStageState.Normal)
		{
			return;
		}
		m_Show_Pause = false;
		// The battle is unpaused before the stage is left.
		BattleManager.Inst.UnPause();
		BattleManager.Inst.LeaveStage(false);
        Singleton<Role>.Inst.m_IsDialogueSign = true;
	}
	public void OnClick_Cancle()
	{
		if(m_Pause_Lock>Time.realtimeSinceStartup)
		{
			return;
		}
		m_Show_Pause = false;
		BattleManager.Inst.UnPause();		
		var _UIBattle = UIs.GetUI<UIBattle>();
		_UIBattle.ChatBtnShow(true);
	}
	public void OnClick_Music()
    {
		Singleton<Setting>.Inst.musicEnable = !Singleton<Setting>.Inst.musicEnable;
		m_musicMark.enabled = Singleton<Setting>.Inst.musicEnable?false:true;
    }

	public void OnClick_Sound()
	{
		Singleton<Setting>.Inst.soundEnable = !Singleton<Setting>.Inst.soundEnable;
		m_soundMark.enabled = Singleton<Setting>.Inst.soundEnable?false:true;
	}

    public void OnClick_Quality_Low()
    {
        Singleton<Setting>.Inst.quality = EQuality.Low;
    }

    public void OnClick_Quality_Medium()
    {
        Singleton<Setting>.Inst.quality = EQuality.Medium;
    }

    public void OnClick_Quality_High()
    {
        Singleton<Setting>.Inst.quality = EQuality.High;
    }

    public void OnClick_ParticleOpen()
    {
        Singleton<Setting>.Inst.effectEnable = true;
    }

    public void OnClick_ParticleClose()
    {
        Singleton<Setting>.Inst.effectEnable = false;

    }
}
