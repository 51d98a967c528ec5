/*
 * Keeps a floating display over one role: health bars, name, guild, title, achievement and VIP
 * badge, plus pop-up hit numbers. Initialization binds the role, fills the bars and labels without
 * moving them, then stacks them once with UpdatePosition. UpdateUI follows the role's hud anchor,
 * turns to the stage camera angles, eases the trailing bar and refreshes the name. UpdateHP sets
 * the real bar and a half-second hold in updateHpTime, which UpdateShowHP waits out before
 * lowering the trailing bar. ShowStatusInfo takes a number entry from the UIHUD, parents it here
 * and fades the hit-flag icons one after another.
 */
using UnityEngine;
using Holoville.HOTween;

public class HUDController : MonoBehaviourEx
{
	public RoleController m_RoleController;
	public UIWidget m_UIWidget;

	public UISprite[] sprite_Career;

	public UIProgressBar progressBar_ShowHP;
	public UIProgressBar progressBar_HP;

	private UIHUD mUIHUD;
	/// <summary>
	/// Looks up the UIHUD on first use and caches it for later calls.
	/// </summary>
	private UIHUD uiHUD
	{
		get
		{
			if (!mUIHUD)
			{
				mUIHUD = UIs.GetUI<UIHUD>();
			}
			return mUIHUD;
		}
	}


	/// <summary>
	/// Game time before which the trailing bar must not move; UpdateHP pushes it half a second
	/// ahead on each visible change.
	/// </summary>
	private float updateHpTime = 1f;

	public UISprite Sprite_RedDot;
	public UISprite Sprite_Achievement;
	public UILabel Label_RoleName;
	public UILabel Label_GuildName;
	public UILabel Label_TitleName;
	public UILabel Label_VIPLevel;
	public UISprite Sprite_VIPLevel;

	readonly Color HUDColor_Blue = new Color32(60, 220, 255, 255);
	readonly Color HUDColor_SkyBlue = new Color32(152, 217, 250, 255);
	readonly Color HUDColor_Green = new Color32(60, 219, 74, 255);
	readonly Color HUDColor_DarkGreen = new Color32(50, 200, 100, 255);
	readonly Color HUDColor_Orange = new Color32(255, 155, 7, 255);
	readonly Color HUDColor_White = new Color32(255, 255, 255, 255);
	readonly Color HUDColor_OffWhite = new Color32(252, 250, 210, 255);
	readonly Color HUDColor_Yellow = new Color32(250, 200, 50, 255);
	readonly Color HUDColor_FriendlyBlue = new Color32(52, 112, 202, 255);
	readonly Color HUDColor_EnemyRed = new Color32(255, 85, 85, 255);
	readonly Color HUDColor_OriginYellow = new Color32(255, 237, 0, 255);

	/// <summary>
	/// Indexed by ShowStatusInfo: 0 for normal hits, 1 for critical hits, 2 for status entries.
	/// </summary>
	static string[] m_Animation = new string[] { "BloodNumberAni", "BloodNumberAni_Cri", "BloodNumberAni_Status" };
	/// <summary>
	/// Parallel to m_Widget, so flag i fades widget i: Destiny, Block, then Dodge.
	/// </summary>
	static EHitFlag[] m_HitFlag = new EHitFlag[] { EHitFlag.Destiny, EHitFlag.Block, EHitFlag.Dodge };
	/// <summary>
	/// Static, so all HUDs share it, and each ShowStatusInfo call overwrites its slots before
	/// reading them.
	/// </summary>
	static UIWidget[] m_Widget = new UIWidget[3];

	public void UpdateUI()
	{
		if (!m_RoleController)
		{
			return;
		}

		// Reactivates the HUD only for an active, living role; UpdateShowHP hides it once both
		// bars reach zero.
		if (!gameObject.activeSelf && m_RoleController.gameObject.activeSelf && !m_RoleController.isDead)
		{
			gameObject.SetActive(true);
		}

		if (m_RoleController.hudAnchor)
		{
			transform.localPosition = m_RoleController.hudAnchor.transform.position;
		}

		transform.rotation = Quaternion.Euler(new Vector3(Singleton<Stage>.Inst.cameraAngle, Singleton<Stage>.Inst.cameraRotation, 0));

		UpdateShowHP();
		SetRoleName(); 
	}

	// 血条进度,根据血量内资计算为 进度。 若是当前数值为最大数值。将看不到血条
	public void UpdateHP()
	{
		if (!m_RoleController)
		{
			return;
		}

		var current = m_RoleController.CurrentHP;
		var total = m_RoleController.maxHp;

		progressBar_HP.gameObject.SetActive(!m_RoleController.m_IsGeneral && current != total);
		progressBar_ShowHP.gameObject.SetActive(progressBar_HP.gameObject.activeSelf);

		// The cast avoids integer division: 30 of 120 gives 0.25 rather than 0.
		progressBar_HP.value = (float)current / total;

		if (!progressBar_HP.gameObject.activeSelf)
		{
			return;
		}

		updateHpTime = Time.time + 0.5f;
	}

	// 更新 条形特殊效果。初始化为一个白条，一段时间之后 然后再显示真正的整体条 
	private void UpdateShowHP(bool isInit = false)
	{
		// On init the trailing bar snaps to the real value, so it does not drain from a stale
		// level.
		if (isInit)
		{
			if (progressBar_HP.value != 1)
			{
				progressBar_ShowHP.value = progressBar_HP.value;
			}
			else
			{
				progressBar_ShowHP.value = 1;
			}

			if (m_RoleController.ownerIsPlayer || m_RoleController.force == 1)
			{
				progressBar_HP.foregroundWidget.color = Color.green;
			}
			else
			{
				progressBar_HP.foregroundWidget.color = Color.red;
			}
		}

		if (updateHpTime > Time.time)
		{
			return;
		}

		if (!progressBar_ShowHP.gameObject.activeSelf)
		{
			return;
		}

		// Once the bars meet at zero the whole HUD is hidden.
		if (progressBar_HP.value == progressBar_ShowHP.value)
		{
			if (progressBar_ShowHP.value == 0)
			{
				gameObject.SetActive(false);
			}

			return;
		}

		// Falls 0.01 per call but never below the real bar; from 0.80 toward 0.755 it takes five
		// calls. If health rose, Max jumps straight up: 0.5 toward 0.7 gives 0.7.
		progressBar_ShowHP.value = Mathf.Max(progressBar_ShowHP.value - 0.01f, progressBar_HP.value);
	}

	public void Initialization(RoleController iRoleController)
	{
		m_RoleController = iRoleController;

		// Must run before UpdateShowHP(true), which copies progressBar_HP.value.
		UpdateHP();
		UpdateShowHP(true);

		// False skips repositioning here; UpdatePosition runs once at the end, after every label's
		// visibility is known, since it reads them.
		SetRoleName(false);
		SetGuildName(false);

		SetTitleName(false);
		// Called after SetTitleName so an achievement's colour replaces the default title yellow.
		SetAchievement(false);

		ShowRedDotPrompt(false);
		ShowHUD(true);

		SetVIPLevel();

		UpdatePosition();
	}

	public void ShowHUD(bool iShowHUD)
	{
		if (iShowHUD)
		{
			// Only alpha changes, so the object stays active and UpdateUI keeps moving it.
			m_UIWidget.alpha = 1;
		}
		else
		{
			m_UIWidget.alpha = 0;
		}

	}

	
	public void ShowRedDotPrompt(bool iShow)
	{
		Sprite_RedDot.gameObject.SetActive(iShow);

		if (!Sprite_RedDot.gameObject.activeSelf)
		{
			return;
		}

	}

	public void SetGuildName(bool iUpdatePosition = true)
	{
		if (iUpdatePosition)
		{
			UpdatePosition();
		}

		// Needs a role and a non-empty guild name, and either the player's own role or the
		// guild-name setting on.
		Label_GuildName.gameObject.SetActive(m_RoleController && (m_RoleController.isPlayer || Singleton<Setting>.Inst.ShowGuildName) && !string.IsNullOrEmpty(m_RoleController.GuildName));
		if (!Label_GuildName.gameObject.activeSelf)
		{
			return;
		}
		Label_GuildName.text = "<" + m_RoleController.GuildName + ">";

	

	}

	public void SetRoleName(bool iUpdatePosition = true)
	{
		if (iUpdatePosition)
		{
			UpdatePosition();
		}

		// In the Game scene outside guild challenges, role type rather than the setting decides
		// visibility.
		if (Main.state == EScene.Game && Singleton<Stage>.Inst.kind != EStage.GuildChallenge)
		{
			Label_RoleName.gameObject.SetActive((m_RoleController.ownerIsPlayer && !m_RoleController.fightingCanControl) || m_RoleController.m_IsGeneral || m_RoleController.m_IsCaptain);
		}
		else
		{
			Label_RoleName.gameObject.SetActive(m_RoleController && Singleton<Setting>.Inst.ShowRoleName && !string.IsNullOrEmpty(m_RoleController.RoleName));
		}

		// In a guild challenge the method goes on even with the name hidden, so the guild label
		// still gets its colour.
		if (!Label_RoleName.gameObject.activeSelf && Singleton<Stage>.Inst.kind != EStage.GuildChallenge)
		{
			return;
		}
		
		Label_RoleName.text = m_RoleController.RoleName;
		// Reset on each call; only the guild-challenge branch below overrides it.
		Label_GuildName.color = HUDColor_OriginYellow;


		switch (Main.state)
		{
			case EScene.Lobby:

				Label_RoleName.color = HUDColor_White;

				break;
			case EScene.Multiplayer:

				if (m_RoleController.isPlayerControl)
				{
					Label_RoleName.color = new Color32(223, 106, 225, 255);
				}
				else if (Singleton<Friends>.Inst.IsFriend(m_RoleController.roleId))
				{
					Label_RoleName.color = HUDColor_Blue;
				}
				else if (m_RoleController.kind == EObject.Npc)
				{
					Label_RoleName.color = HUDColor_DarkGreen;
				}
				else
				{
					Label_RoleName.color = HUDColor_OffWhite;
				}

				break;
			default:

				// Checks run in order, so roleId 4 wins over ownership and general or captain
				// status.
				if (m_RoleController.roleId == 4u)
				{
					Label_RoleName.color = HUDColor_DarkGreen;
				}
				else if (m_RoleController.ownerIsPlayer)
				{
					Label_RoleName.color = HUDColor_SkyBlue;
				}
				else if (m_RoleController.m_IsGeneral || m_RoleController.m_IsCaptain)
				{
					Label_RoleName.color = HUDColor_Orange;
				}
				else if (Singleton<Stage>.Inst.kind == EStage.GuildChallenge)
				{
					Label_RoleName.color = HUDColor_OffWhite;

					// A guild name equal to the player's own gets the friendly colour; any other,
					// the enemy colour.
					if (m_RoleController.GuildName == Singleton<Society>.Inst.m_PlayerGuildData.GuildName)
					{
						Label_GuildName.color = HUDColor_FriendlyBlue;
					}
					else
					{
						Label_GuildName.color = HUDColor_EnemyRed;
					}

				}

				break;
		}
	}

	//VIP赋值函数
	public void SetVIPLevel()
	{
		if (Main.state == EScene.ToMultiplayer || Main.state == EScene.Multiplayer)
		{
			// Hidden at VIP 0, though text and badge are still set.
			Label_VIPLevel.SetActive(m_RoleController.Vip != 0);
			Label_VIPLevel.text = m_RoleController.Vip.ToString();
			// The badge changes at 10: VIP 9 takes the first sprite and colour, VIP 10 the second.
			if (m_RoleController.Vip < 10)
			{
				Sprite_VIPLevel.spriteName = "SA_02";
				Label_VIPLevel.effectColor = new Color32(36, 32, 31, 255);
			}
			else
			{
				Sprite_VIPLevel.spriteName = "SA_01";
				Label_VIPLevel.effectColor = new Color32(71, 63, 00, 255);
			}
		} else {
			Label_VIPLevel.SetActive(false);
		}
	}

	public void SetTitleName(bool iUpdatePosition = true)
	{
		if (iUpdatePosition)
		{
			UpdatePosition();
		}

		if (Main.state == EScene.Game)
		{
			// In the Game scene the title follows the same role rules as the name and ignores the
			// title setting.
			Label_TitleName.gameObject.SetActive((m_RoleController.ownerIsPlayer && !m_RoleController.fightingCanControl) || m_RoleController.m_IsGeneral || m_RoleController.m_IsCaptain);
		}
		else
		{
			Label_TitleName.gameObject.SetActive(m_RoleController && Singleton<Setting>.Inst.ShowTitleName && m_RoleController.TitleName != 0);
		}

		if (!Label_TitleName.gameObject.activeSelf)
		{
			return;
		}

		// TitleName is an id resolved through Text.Get.
		Label_TitleName.text = Text.Get(m_RoleController.TitleName);

		Label_TitleName.color = HUDColor_Yellow;
	}

	public void SetAchievement(bool iUpdatePosition = true)
	{
		if (iUpdatePosition)
		{
			UpdatePosition();
		}

		Sprite_Achievement.gameObject.SetActive(m_RoleController && m_RoleController.Achievement != 0);

		if (!Sprite_Achievement.gameObject.activeSelf)
		{
			return;
		}

		AchievementData2 _data2;

		if (Singleton<Data>.Inst.achievementData2.TryGetValue(m_RoleController.Achievement, out _data2))
		{
			Sprite_Achievement.spriteName = _data2.PicStr;
			// Overrides the yellow set in SetTitleName.
			Label_TitleName.color = _data2.GetColor();
		}
	}

	public void UpdatePosition()
	{
		// Stacks labels upward: with the bar and name shown, name sits at 16, guild at 51 and
		// title at 91 if the guild shows. Hidden items add no gap.
		float _yPosCounter = 6;

		if (progressBar_HP.gameObject.activeSelf)
		{
			_yPosCounter += 10;
		}

		Label_RoleName.transform.localPosition = new Vector3(0, _yPosCounter, 0);

		if (Label_RoleName.gameObject.activeSelf)
		{
			_yPosCounter += 35;
		}

		Label_GuildName.transform.localPosition = new Vector3(0, _yPosCounter, 0);

		if (Label_GuildName.gameObject.activeSelf)
		{
			_yPosCounter += 40;
		}

		Label_TitleName.transform.localPosition = new Vector3(0, _yPosCounter, 0);

	}

	public void ShowStatusInfo(HitFlag iHitFlag, int iHitValue = 0, Color iColor = new Color(), ERoleHitKind iHitKind = ERoleHitKind.Status)
	{
		UIHUD.NumberInfo _info = uiHUD.GetNumber();

		if (_info == null)
		{
			return;
		}

		// Entries are reused, so transform and icon alpha are reset here; earlier tweens leave the
		// icons at zero alpha.
		_info.number.transform.parent = transform;
		_info.number.transform.localPosition = Vector3.zero;
		_info.number.transform.localRotation = Quaternion.identity;
		_info.number.transform.localScale = Vector3.one;
		_info.m_Dodge.alpha = 1;
		_info.m_Block.alpha = 1;
		_info.m_Destiny.alpha = 1;

		if (_info.label)
		{
			// Status wins over critical; depth 5 draws critical numbers above normal ones at 0.
			if (iHitKind == ERoleHitKind.Status)
			{
				_info.m_Animation.Play(m_Animation[2]);
				_info.label.depth = 3;
			}
			else if (iHitFlag.m_Critical)
			{
				_info.m_Animation.Play(m_Animation[1]);
				_info.label.depth = 5;
			}
			else if (!iHitFlag.m_Critical)
			{
				_info.m_Animation.Play(m_Animation[0]);
				_info.label.depth = 0;
			}


			// A zero value hides the label, yet the animation still plays.
			_info.label.gameObject.SetActive(iHitValue != 0);
			_info.label.color = iColor;
			_info.label.text = iHitValue.ToString();
		}


		m_Widget[0] = _info.m_Destiny;
		m_Widget[1] = _info.m_Block;
		m_Widget[2] = _info.m_Dodge;

		float _delay = 0;

		// 刀无敌 闪避等界面效果

		for (int i = 0; i < m_HitFlag.Length; ++i)
		{
			if (iHitFlag[m_HitFlag[i]])
			{
				Hotween(m_Widget[i], m_Widget[i].gameObject, _delay);
				_delay += 0.5f;
			}
		}
	}

	void Hotween(UIWidget iUIWidget, GameObject iGameObject, float iDelayTime = 0, float iDurationTime = 1)
	{
		// Fades alpha linearly to zero over the duration, after the delay.
		HOTween.To(iUIWidget, iDurationTime, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear).KeepEnabled(iGameObject).Delay(iDelayTime));
	}
}
