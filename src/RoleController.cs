/*
 * Drives one role on the stage: each LateUpdate it walks the role along a list of waypoints, or
 * along one direction, with gravity, a capped jump, turning and a path deadline, and it reports
 * the position to the server when a non-player move runs out of time. MoveToPosition starts a
 * move, either as an A* search answered by SearchPathCallback or as a single waypoint. ClearMove
 * ends a move, and MoveCounter lets a search result that arrives after ClearMove be dropped. The
 * base class's change hooks are passed to the HUD and battle UIs, and skills, hits, deaths and
 * status visuals are played on the ModelController. Objects are built by MakePrefab, set up by
 * DoStart, which runs InitAppearance, then InitHUD, then the model load, and reset for reuse by
 * DoClear.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

public class RoleController : BaseRoleController, ICanIndex, ResourceManagement.IRecycled
{
	/// <summary>
	/// Callback type that UpdateBodyEnd invokes with this role once a model load finishes.
	/// </summary>
	public delegate void UpdateBodyEndCall(RoleController iRole);

	/// <summary>
	/// Horizontal speed for the current frame: the remaining distance, capped at 1, times
	/// realMoveSpeed.
	/// </summary>
	private float currentSpeed;
	/// <summary>
	/// Builds up by gravity every frame while the role is airborne, and is set to 0 when it is
	/// grounded or snapped to the floor.
	/// </summary>
	private float verticalSpeed;
	/// <summary>
	/// Speed used to follow the path. It is reset to moveSpeed by ClearMove and by the path
	/// callbacks, and for server moves it is replaced by path length divided by the expected time.
	/// </summary>
	private float realMoveSpeed;
	/// <summary>
	/// One-shot jump request, consumed by the next LateUpdate that moves the role.
	/// </summary>
	private bool jump;
	/// <summary>
	/// Stays true from the first consumed jump request until the controller reports the role
	/// grounded.
	/// </summary>
	private bool jumping;
	/// <summary>
	/// Height at which the current jump began. The jump may rise to this height plus jumpMaxHeight.
	/// </summary>
	private float jumpStartHeight;

	public ModelController m_ModelController;
	public NavMeshAgent m_NavMesh;
	public CharacterController characterController;
	public GameObject hudAnchor;

	public bool gravityActive = true;
	public float gravity = 20f;
	public float rotateAcceleration = 20f;
	/// <summary>
	/// Displacement toward the current waypoint, or the direction given to MoveToDirection.
	/// LateUpdate zeroes it after each Move, so a direction set without a path moves the role for
	/// one frame only.
	/// </summary>
	private Vector3 MoveDirection = Vector3.zero;
	/// <summary>
	/// Normalized walking direction that LateUpdate turns the role toward. It is zeroed at the
	/// start of every frame.
	/// </summary>
	private Vector3 currentDirection = Vector3.zero;
	/// <summary>
	/// Scratch waypoint whose y is set to the role's own height, so only horizontal distance
	/// counts.
	/// </summary>
	private Vector3 tempVector3 = Vector3.zero;
	private float jumpMaxHeight = 4f;

	public ENpcRank m_NpcRank { get; private set; }
	public bool m_IsMob { get { return m_NpcRank == ENpcRank.Soldier; } }
	public bool m_IsCaptain { get { return m_NpcRank == ENpcRank.Captain; } }
	public bool m_IsGeneral { get { return m_NpcRank == ENpcRank.General; } }

	/// <summary>
	/// Slots in MoveCounter, with MAX as the slot count. Clear is recorded by ClearMove and
	/// SearchPath just before a path search starts.
	/// </summary>
	private enum EMoveRecord
	{
		Clear,
		SearchPath,
		MAX
	}

	public EMoveSender moveSender { get; private set; }
	/// <summary>
	/// True from InitAppearance until UpdateBodyEnd. While it is set, AddStatus skips particles and
	/// sounds, and UpdateBodyEnd replays them.
	/// </summary>
	public bool loadingModel { get; private set; }

	public Seeker seeker;
	public FunnelModifier funnelModifier;
	public RadiusModifier radiusModifier;
	/// <summary>
	/// Waypoints still to walk, without the search's first point. Null means no move is under way.
	/// </summary>
	private List<Vector3> vectorPath;
	/// <summary>
	/// Index of the waypoint being steered to. Once it reaches the list's count, the move is over.
	/// </summary>
	private int currentPathIndex;
	/// <summary>
	/// Deadline for reaching the current waypoint: now plus distance over realMoveSpeed plus 0.5 s.
	/// For example, 3 units at speed 6 gives 1 s. When it passes, LateUpdate ends the move.
	/// </summary>
	private float moveFailTime;

	public RoleController TargetRole;
	/// <summary>
	/// MoveToPosition ignores a repeat of currentTargetPosition until this time, which is 1 s after
	/// the last accepted move.
	/// </summary>
	public float currentTargetTime;
	public Vector3 currentTargetPosition = Vector3.zero;
	/// <summary>
	/// A waypoint counts as reached within 0.4 units. The comparison is squared, so the threshold
	/// is 0.16.
	/// </summary>
	private float nextPathDistance = 0.4f;
	private ItemsCounter MoveCounter = new ItemsCounter((int)EMoveRecord.MAX);

	public HUDController hudController { get { return m_ModelController != null ? m_ModelController.m_HUDController : null; } }

	public RoleEventListener eventListener;
	public AIController AI;

	/// <summary>
	/// Afterimage effect, created on first use and then only enabled or disabled.
	/// </summary>
	private RoleStayImage stayImage;

	// focus at role.
	public RoleController focusRole;
	// face to direction.
	public Vector3 faceDirection = Vector3.zero;

	public EInterFaceKind m_InterFaceKind;
	public int m_AutoFightGroup;
	public float m_ActionTime;
	public bool m_IsAssignMission;
	public int m_GetHitRate;
	public int m_MoveStepRate;
	public int m_ChangeEnemyRate;
	public int m_SkillAttackRate;
	/// <summary>
	/// One-shot end-of-load callback. UpdateBodyEnd clears it after invoking it.
	/// </summary>
	public UpdateBodyEndCall m_ModelEndCallBack;
	/// <summary>
	/// Attacker and skill from the last Hit. Dead passes them to the death animation.
	/// </summary>
	private RoleController m_Attacker;
	private ushort m_AttackID;
	/// <summary>
	/// Set by DeadKind on a lethal hit. It picks the roll death over the normal one.
	/// </summary>
	private bool m_DeadKnockAir;
	/// <summary>
	/// Maps HP tenths (0 to 10) to a shout format string. ReadTalkData fills it, and OnHpChanged
	/// removes entries as they are shown.
	/// </summary>
	public Dictionary<ushort, string> m_Talk = new Dictionary<ushort, string>();

	// 控制走路時的面向
	public void FaceTo(Vector3 iTargetPosition, bool iImmediate = false)
	{
		// A target closer than 1 unit (squared distance below 1) is replaced by the focused role's
		// position, when there is one.
		if ((iTargetPosition - position).sqrMagnitude < 1f)
		{
			// 目標設定太近的話, 有可能會被人卡著推回來.
			if (focusRole != null)
			{
				// 有 focus ,就 Face To Focus Role. (因為會被擠開, 只能Face to 其他人, 頭轉來轉去)
				iTargetPosition = focusRole.position;
			}
		}

		// A zero offset has no direction for LookRotation, so the facing is left as it was.
		if (iTargetPosition == position)
		{
			return;
		}

		faceDirection = iTargetPosition - position;
		// Flattened so the role only turns about the vertical axis. LateUpdate applies this facing
		// gradually only while canMove is false; iImmediate snaps to it at once.
		faceDirection.y = 0f;

		// 立刻轉向
		if (iImmediate)
			transform.rotation = Quaternion.LookRotation(faceDirection);
	}

	void Update()
	{
	}

	/// <summary>
	/// Runs after Update, which is empty, so all movement, turning, jump state, the path deadline,
	/// camera follow and HUD refresh happen here in that order.
	/// </summary>
	void LateUpdate()
	{
		// While the stage loads or plays a movie, nothing here runs, not even the deadline check
		// or the HUD.
		if (GUtil.In(Singleton<Stage>.Inst.state, EStageState.Loading, EStageState.Movie))
		{
			return;
		}

		// While a sequence or approach show plays, steering is skipped. Clearing
		// currentTargetPosition lets a later MoveToPosition to the same point through the 1 s
		// repeat guard.
		if (!SquencerMgr.IsPlaying && !showApproach)
		{
			currentDirection = Vector3.zero;

			// Roles without a CharacterController, or in the Static state, neither walk nor fall.
			if (characterController != null && !GUtil.In(state, ERoleState.Static))
			{
				if (vectorPath != null && vectorPath.Count > 0 && currentPathIndex < vectorPath.Count)
				{
					tempVector3 = vectorPath[currentPathIndex];
					tempVector3.y = position.y;

					// 太接近目標時才屬換目標點
					while (currentPathIndex < vectorPath.Count && (tempVector3 - position).sqrMagnitude < nextPathDistance * nextPathDistance)
					{
						currentPathIndex++;
						if (currentPathIndex < vectorPath.Count)
						{
							tempVector3 = vectorPath[currentPathIndex];
							tempVector3.y = position.y;
						}
						else
						{
							tempVector3 = vectorPath[vectorPath.Count - 1];
							tempVector3.y = position.y;
						}

						moveFailTime = Time.time + (tempVector3 - position).magnitude / realMoveSpeed + 0.5f;
					}

					// Left unnormalized, because its length slows the role over its last unit.
					MoveDirection = tempVector3 - position;
				}

				// Knockback keeps the current facing. Otherwise a stale FaceTo direction is
				// dropped so that it doesn't fight the walking direction.
				if (state != ERoleState.KnockBack && state != ERoleState.KnockBackByStatus && MoveDirection != Vector3.zero)
				{
					faceDirection = Vector3.zero;
					currentDirection = MoveDirection.normalized;
				}

				// For example, 0.5 units left at realMoveSpeed 6 gives 3 units/s, and anything
				// farther than 1 unit gives the full 6.
				currentSpeed = Mathf.Min(MoveDirection.magnitude, 1f) * realMoveSpeed;

				// Gravity only accumulates while the role is airborne and gravityActive is set.
				// Otherwise the vertical speed is zero each frame.
				verticalSpeed = !characterController.isGrounded && gravityActive ? (verticalSpeed - gravity * Time.deltaTime) : 0f;

				// Each request sets the upward speed sqrt(2·g·h) that just reaches the remaining
				// height h under gravity g. From the ground, h = 4 and g = 20 give about 12.65.
				// Requests made while rising use the smaller remaining height, so the peak stays
				// at start plus 4.
				if (jump)
				{
					jump = false;
					if (!jumping)
					{
						jumping = true;
						jumpStartHeight = position.y;
					}

					float remainHeight = jumpStartHeight + jumpMaxHeight - position.y;
					if (remainHeight > 0f)
					{
						verticalSpeed = Mathf.Sqrt(2f * remainHeight * gravity);
					}
				}

				// While falling, the role snaps to the floor point Stage returns when it falls
				// faster than one second of gravity (below -20), or when the floor is within 0.1
				// units.
				if (verticalSpeed < 0f)
				{
					Vector3 groudPosition = Singleton<Stage>.Inst.GetFloorPosition(transform.position, characterController.radius, true);

					// 掉落時 or 掉落距離不到時直接拉到地面
					if (verticalSpeed < -gravity || Mathf.Abs(groudPosition.y - transform.position.y) < 0.1f)
					{
						transform.position = groudPosition;
						verticalSpeed = 0f;
					}
				}

				// Move takes a displacement, so velocity is multiplied by deltaTime. Because the
				// direction is normalized, the horizontal rate is currentSpeed alone.
				characterController.Move((MoveDirection.normalized * currentSpeed + (Vector3.up * verticalSpeed)) * Time.deltaTime);
				// While more than one waypoint remains, the animator gets moveSpeed instead of
				// currentSpeed. Only the last stretch, or a move without a path, eases the walk
				// animation down.
				m_ModelController.Speed = (vectorPath == null || (currentPathIndex + 1) >= vectorPath.Count) ? currentSpeed : moveSpeed;
				// Zeroed so that a direction from MoveToDirection lasts one frame, and a waypoint
				// is re-aimed every frame.
				MoveDirection = Vector3.zero;
			}

			// A role that can't move turns toward faceDirection. Otherwise it turns toward its
			// walking direction. At rotateAcceleration 20 and 60 fps, each frame covers about a
			// third of the remaining angle.
			if (!canMove && faceDirection != Vector3.zero)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(faceDirection), rotateAcceleration * Time.deltaTime);
			}
			else if (currentDirection != Vector3.zero)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(currentDirection), rotateAcceleration * Time.deltaTime);
			}
		}
		else if (!currentTargetPosition.Equals(Vector3.zero))
		{
			currentTargetPosition = Vector3.zero;
		}

		// Ends a jump on landing, even while steering is paused.
		if (jumping && characterController.isGrounded)
		{
			jumping = false;
		}

		// Runs even when steering was skipped above, so a deadline can expire during a sequence. A
		// move that timed out on a role that is neither player-controlled nor player-owned sends
		// its current position to the server. A move that ran out of waypoints just clears.
		if (vectorPath != null)
		{
			if (Time.time > moveFailTime || currentPathIndex >= vectorPath.Count)
			{
				if (Time.time > moveFailTime && !isPlayerControl && !ownerIsPlayer)
				{
					Packet dataMsg = new Packet();
					dataMsg.Add(roleId);
					dataMsg.Add(Vector3Util.ToHEVector3(transform.position));
					ClientSocket.Send((byte)GameProtocol.CharacterStatus, (byte)GameProtocol.CharacterStatus_UpdatePosition, dataMsg, false, true);
				}

				ClearMove();
			}
		}

		// The camera and HUD follow only after this frame's movement has been applied.
		if (isPlayerControl)
			CameraController.Inst.CameraPositionUpdate();

		if (hudController)
			hudController.UpdateUI();
	}

	/// <summary>
	/// A change of owner can change whether the AI should run, so UpdateAI re-decides it.
	/// </summary>
	protected override void OnOwnerChanged()
	{
		UpdateAI();
	}

	/// <summary>
	/// Does nothing while a UI is loading. For Multiplayer it needs UIMain and reinitializes the
	/// stage NPCs first. UIMain then opens the screen for m_InterFaceKind.
	/// </summary>
	public void OnClickOpenUI()
	{
		if (UIs.HasUIInLoading())
		{
			D.LogWarning("HasUIInLoading, plz wait.");
			return;
		}

		if (m_InterFaceKind == EInterFaceKind.Multiplayer)
		{
			if (UIs.GetUI<UIMain>() == null)
				return;

			Singleton<Stage>.Inst.InitNPC(true);
		}

		UIs.GetUI<UIMain>().OnClickOpenUI(m_InterFaceKind);
	}

	/// <summary>
	/// Rebuilds m_Talk from the text of hpAlert. The text is split on '$' into "hp=format" entries.
	/// Only entries whose hp parses as a ushort of at most 10 are kept. A parse failure, a missing
	/// '=' or a duplicate key ends parsing, but the entries already added stay.
	/// </summary>
	public void ReadTalkData(ushort istageID)
	{
		m_Talk.Clear();
		NpcStageData data;
		if (Singleton<Data>.Inst.npcStageData.TryGetValue(istageID, out data))
		{
			if (data.hpAlert != 0)
			{
				string[] talks = Text.Get(data.hpAlert).Split(new char[] { '$' });

				try
				{
					for (int i = 0; i < talks.Length; i++)
					{
						string[] talk = talks[i].Split(new char[] { '=' });
						ushort hp = ushort.Parse(talk[0]);

						if (hp <= 10)
						{
							m_Talk.Add(hp, talk[1]);
						}
					}
				}
				catch
				{
					D.Log("SOBAD     喊話解析字串失敗");
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the HUD, the PVP heads (force 1 or 2) and the battle heads for player-owned roles
	/// or RealPVP. It then decides whether this drop in HP crosses a tenth that has a shout.
	/// </summary>
	protected override void OnHpChanged(float oriHpRate)
	{
		if (hudController != null)
			hudController.UpdateHP();

		UIBattle_PVP uibattle_pvp = UIs.GetUI<UIBattle_PVP>();
		if (uibattle_pvp != null && uibattle_pvp.isVisible)
		{
			if (force == 1)
			{
				uibattle_pvp.UpdateRoleheadHP(this);
			}
			if (force == 2)
			{
				uibattle_pvp.UpdateRoleheadHP_opponent(this);
			}
		}

		if (ownerIsPlayer || Singleton<Stage>.Inst.kind == EStage.RealPVP)
		{
			UIBattle uibattle = UIs.GetUI<UIBattle>();
			if (uibattle != null && uibattle.isVisible)
				uibattle.UpdateRoleheadHP(this, Singleton<Stage>.Inst.kind == EStage.RealPVP);
		}

		float hpStep = 0f;
		float curHpRate = hpRate;
		bool talkFlag = false;
		ushort talkNum = 0;

		// 扣血喊話 (不考慮回血的喊話, 不考慮回血超過某些百分比又扣回來的情況)

		if (m_Talk.Count == 0)
		{
			return;
		}

		// Scans from 10 down to 0, with 1.0 lowered to 0.98 so that a hit from full HP counts as
		// crossing step 10. Later matches overwrite earlier ones, so talkNum ends as the lowest
		// step crossed. For example, a drop from 0.75 to 0.42 crosses 0.7, 0.6 and 0.5, which
		// gives 5.
		for (int i = 10; i >= 0; i--)
		{
			hpStep = i / 10f;
			if (hpStep > 0.98f)
			{
				hpStep = 0.98f;
			}
			// 出現血量 "介於" 某HP與前一HP之間
			if (oriHpRate > hpStep && curHpRate <= hpStep)
			{
				talkFlag = true;
				talkNum = (ushort)i;
			}
		}

		// 如果扣血太快有可能會跳過某些HP,
		// 因此會有這邊再給予處理, 存在Dictionary中的HP跳過了, 直接Skip, 
		// 播放 "透過某HP直接跳過的" 那個 提示.
		if (talkFlag)
		{
			// Only keys above talkNum are looked at, in the key list's order. chkTalkNum moves up
			// to each key that is not below it, and when a smaller key follows, the key held in
			// chkTalkNum is removed. For example, keys 6 then 8 with talkNum 5 give chkTalkNum 8.
			// If no key is above talkNum, chkTalkNum stays 0, and the line stored under 0, if any,
			// is shown.
			ushort chkTalkNum = 0;

			// Dictionary 會移除 kv, 因此重新 shallow copy 一個
			List<ushort> m_Talk_keys = new List<ushort>(m_Talk.Keys);

			for (int i = 0; i < m_Talk_keys.Count; ++i)
			{
				ushort hp = m_Talk_keys[i];

				// hp = key, 血量值
				// 先把所有 在 => 剛扣到的血量 , 且 > 檢查過後的血量(chkTalkNum,前一個血量) 的 Key 移除
				if (hp > talkNum)
				{
					if (chkTalkNum > hp)
					{
						m_Talk.Remove(chkTalkNum);
					}
					else
					{
						chkTalkNum = hp;
					}
				}
			}

			string strTalk = string.Empty;
			// 這邊改成用 try get 先拿掉中間跳過的血量點, 然後再拿目前的血量點
			if (m_Talk.TryGetValue(chkTalkNum, out strTalk))
			{
				// The stored format receives the role's name as {0}, and the entry is removed so
				// that it shows once per ReadTalkData.
				UIs.AddCenterMessage(string.Format(strTalk, RoleName), false);
				m_Talk.Remove(chkTalkNum);
			}
		}
	}

	/// <summary>
	/// At an appearance moveSpeed of 2400 or more, the afterimage is shown, created on first use.
	/// Below that, it is disabled.
	/// </summary>
	protected override void OnSpeedChanged()
	{
		if (appearance.moveSpeed >= 2400f)
		{
			if (stayImage == null)
			{
				stayImage = RoleStayImage.Create(this, 0.1f, 0f, 1f, Color.white);
			}
			else
			{
				stayImage.Enable(0.1f, 0f, 1f, Color.white);
			}
		}
		else if (stayImage != null)
		{
			stayImage.Disable();
		}

		// 速度變了有正在跑路徑時重算
		if (vectorPath != null && vectorPath.Count > 0 && currentPathIndex < vectorPath.Count)
		{
			// Restarts toward the path's last point with the same sender, so the path and any
			// server speed are recomputed at the new moveSpeed.
			MoveToPosition(vectorPath[vectorPath.Count - 1], true, moveSender);
		}
	}

	/// <summary>
	/// This hook and the ones after it pass the change to the HUD only when the model has one.
	/// </summary>
	protected override void OnRoleNameChanged()
	{
		if (hudController != null)
			hudController.SetRoleName(true);
	}

	protected override void OnGuildNameChanged()
	{
		if (hudController != null)
			hudController.SetGuildName(true);
	}

	protected override void OnTitleNameChanged()
	{
		if (hudController != null)
			hudController.SetTitleName(true);
	}

	protected override void OnAchievementChanged()
	{
		if (hudController != null)
		{
			hudController.SetTitleName(true);
			hudController.SetAchievement(true);
		}
	}

	protected override void OnPromptChanged(bool iShowPrompt)
	{
		if (hudController != null)
		{
			hudController.ShowRedDotPrompt(iShowPrompt);
		}
	}

	/// <summary>
	/// 顯示/隱藏 血條 Greenbar、Redbar、图标
	/// </summary>
	/// <param name="iShowHUD"></param>
	protected override void OnShowHUD(bool iShowHUD)
	{
		if (hudController != null)
		{
			hudController.ShowHUD(iShowHUD);
		}
	}

	/// <summary>
	/// Sets ChangeBodyEnd as the one-shot callback before starting the reload, so UpdateBodyEnd can
	/// run it. LOD level 2 is used in fight scenes and 1 elsewhere.
	/// </summary>
	protected override void OnAppearanceChanged()
	{
		m_ModelEndCallBack = ChangeBodyEnd;

		int LODLevel = Singleton<Stage>.Inst.IsFightScene() ? 2 : 1;
		CoroutineMgr.StartCoroutineEx(m_ModelController.UpdateBody(transform, appearance, EModelUseKind.User3D, EModelMotionKind.Idle, LODLevel));
	}

	protected override void OnVipChanged()
	{
		if (hudController != null)
			hudController.SetVIPLevel();
	}

	/// <summary>
	/// After a model change, resets the stage camera for the player's role and moves the HUD anchor
	/// to the new model height.
	/// </summary>
	public static void ChangeBodyEnd(RoleController iRole)
	{
		if (iRole == Singleton<Stage>.Inst.player)
			Singleton<Stage>.Inst.SetCamera();

		iRole.hudAnchor.transform.localPosition = Vector3.up * iRole.appearance.height;
	}

	/// <summary>
	/// Works only in Town and never for the player's own role. Clicking an NPC walks the player's
	/// role to it, and the UI opens when the NPC is reached. With no player role, the lobby view is
	/// used. Clicking any other role requests its detail info.
	/// </summary>
	public void OnClick()
	{
		if (Singleton<Stage>.Inst.kind != EStage.Town)
		{
			return;
		}

		if (roleId == Singleton<Role>.Inst.roleId)
		{
			return;
		}

		if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
		{
			if (Singleton<Stage>.Inst.player != null)
			{
				Singleton<Stage>.Inst.player.MoveToTargetRole(0, 0, this);
			}
			else
			{
				// The lobby has no role of the player's: UIMain looks at the NPC (its box, the camera
				// on it, the lobby's UI hidden) and opens its screen; the box's Close (ReturnUI) ends it.
				UIMain main = UIs.GetUI<UIMain>();
				main.m_Main_ClickNPC = transform;
				UIMain.m_UIState = ERenderKind.LookNPC;
				main.m_UI.SetActive(false);
				main.m_Main_NPC.SetActive(true);
				main.m_Main_NPCName.text = RoleName;
				UIs.GetUI<UIHUD>().ShowAllHUD(false);
				UIs.CloseUI<UIFunctionColumns>();
				// Where the lobby's camera rests now, as its camera step keeps it: ReturnUI's way back.
				if (CameraController.Inst.m_WanPathObj == null)
				{
					CameraController.Inst.InitSetWanPath();
				}
				// The camera look for this NPC is keyed by its npcData AIID.
				UINpcData look = Singleton<Data>.Inst.m_UINpcData[Singleton<Data>.Inst.npcData[npcId].AIID];
				CameraController.Inst.CameraWanPath(ECameraStatus.NPC, transform, look.Rot, look.Angle, look.Distance, look.Wide, true, 1f);
				OnClickOpenUI();
			}
		}
		else
		{
			Singleton<Friends>.Inst.SendGetDetailInfo(roleId, EOpeningUI.DaDoo, ETeamKind.Non, false);
		}
	}

	/// <summary>
	/// Does nothing without an appearance. Otherwise it sizes the capsule, then the HUD, then
	/// starts the model load.
	/// </summary>
	public void InitAppearance(bool showImmediate = true)
	{
		if (appearance == null)
			return;

		loadingModel = true;
		characterController.height = appearance.height;
		// The radius is kept at most half the height so the capsule stays valid. For example,
		// height 1.8 with radius 1.2 gives 0.9.
		characterController.radius = Mathf.Min(appearance.radius, 0.5f * appearance.height);
		// Centered at half height, so the capsule's bottom sits on the transform's origin.
		characterController.center = new Vector3(0f, appearance.height * 0.5f, 0f);
		// The path modifier uses 0.2 more than the body radius, so paths keep that margin from
		// walls.
		radiusModifier.radius = appearance.radius + 0.2f;

		// The HUD comes first: a model already loaded ends within UpdateBody, and its end's callback
		// (a town NPC's, Stage.ModelEndCallBack) reads the HUD.
		InitHUD();

		int LODLevel = Singleton<Stage>.Inst.IsFightScene() ? 2 : 1;
		CoroutineMgr.StartCoroutineEx(m_ModelController.UpdateBody(transform, appearance, EModelUseKind.User3D, EModelMotionKind.Idle, LODLevel));
	}

	/// <summary>
	/// Clears loadingModel first, so that even a failed load stops AddStatus from skipping visuals.
	/// With no model, it ends before the callback, which stays set for the next load. Otherwise
	/// status effects are replayed from scratch, then the one-shot callback runs.
	/// </summary>
	public IEnumerator UpdateBodyEnd()
	{
		loadingModel = false;

		if (!m_ModelController.m_Model)
		{
			yield break;
		}

		UpdateStatusEffect(true);

		if (m_ModelEndCallBack != null)
		{
			m_ModelEndCallBack(this);
			m_ModelEndCallBack = null;
		}
	}

	/// <summary>
	/// Snaps the role to the floor once the stage is loaded. The player's role takes the rotation
	/// of the current phase's StartPoint. An NPC takes the rotation of its plant object, where
	/// plantId is a 1-based index checked against the list's count.
	/// </summary>
	public void OnStageLoadEnd()
	{
		transform.position = Singleton<Stage>.Inst.GetFloorPosition(transform.position, characterController.radius, state == ERoleState.Static);

		if (isPlayerControl)
		{
			// 玩家方向的話
			PlantObjectController iStartPoint = Singleton<Stage>.Inst.GetPlantObject(Singleton<Stage>.Inst.phase, EPlantObject.StartPoint);
			if (iStartPoint != null)
				transform.rotation = iStartPoint.rotation;
		}
		else
		{
			// NPC的話
			if (PlantController.data != null && plantId > 0 && plantId <= PlantController.data.objects.Count)
				transform.rotation = PlantController.data.objects[(int)plantId - 1].rotation;
		}
	}

	/// <summary>
	/// Only player-controlled roles get trigger events. The child listener is created once and
	/// reused. Each call re-activates it, since DoClear deactivates it, and rebinds both handlers.
	/// </summary>
	void InitEventListener()
	{
		if (!isPlayerControl)
		{
			return;
		}

		if (eventListener == null)
		{
			GameObject eventListenerObj = new GameObject("EventListener");
			eventListenerObj.layer = (int)ELayerMask.Default;

			Transform eventListenerTransform = eventListenerObj.transform;
			eventListenerTransform.parent = transform;
			eventListenerTransform.localPosition = Vector3.zero;
			eventListenerTransform.localRotation = Quaternion.identity;
			eventListenerTransform.localScale = Vector3.one;
			eventListener = eventListenerObj.AddComponent<RoleEventListener>();
		}

		eventListener.gameObject.SetActive(true);
		eventListener.Initialization(this);
		eventListener.onEnter = OnRoleEnterTrigger;
		eventListener.onExit = OnRoleExitTrigger;
	}

	/// <summary>
	/// Handles what the player's role touches. A Teleport role opens its UI at once. An NPC opens
	/// its UI only in the Multiplayer scene, and only when it is the TargetRole set by
	/// MoveToTargetRole. Any other object is tried as a plant object.
	/// </summary>
	void OnRoleEnterTrigger(GameObject iTriggerObject)
	{
		if (!isPlayerControl)
		{
			return;
		}

		// 碰到東西
		RoleController iRole = iTriggerObject.GetComponent<RoleController>();
		if (iRole)
		{
			switch (iRole.kind)
			{
				case EObject.Teleport:
					UIs.GetUI<UIMain>().OpenMask(false);
					TargetRole = null;
					iRole.OnClickOpenUI();
					break;
				case EObject.Npc:
					if (Main.state == EScene.Multiplayer && TargetRole != null && TargetRole.gameObject == iTriggerObject)
					{
						UIs.GetUI<UIMain>().OpenMask(false);
						StopMove();
						TargetRole = null;
						iRole.OnClickOpenUI();
					}
					break;
			}
		}
		else
		{
			// 若觸發的不是 Role. 嘗試當作 PlantObject.
			PlantObjectController iObject = iTriggerObject.GetComponent<PlantObjectController>();
			if (iObject)
			{
				switch (iObject.kind)
				{
					// A Trigger outside the current phase is ignored unless ignorePhase is set. It
					// can send a phase-change event (Event21), an enter event (Event22), or both,
					// each carrying its plantId.
					case EPlantObject.Trigger:
						if (!iObject.ignorePhase && iObject.phase != Singleton<Stage>.Inst.phase)
						{
							return;
						}

						if (iObject.changePhaseSwitch)
						{
							Packet iMsgChangePhase = new Packet();
							iMsgChangePhase.Add(iObject.plantId);
							ClientSocket.Send((byte)GameProtocol.PhaseObject, (byte)GameProtocol.PhaseObject_Event21, iMsgChangePhase, false, true);
						}

						if (iObject.enterEventSwitch)
						{
							Packet iMsgEnterEvent = new Packet();
							iMsgEnterEvent.Add(iObject.plantId);
							ClientSocket.Send((byte)GameProtocol.PhaseObject, (byte)GameProtocol.PhaseObject_Event22, iMsgEnterEvent, false, true);
						}
						break;
					// An NpcLock is always phase-checked and always sends Event22 with its
					// plantId.
					case EPlantObject.NpcLock:
						if (iObject.phase != Singleton<Stage>.Inst.phase)
						{
							return;
						}

						Packet iMsgNpcLock = new Packet();
						iMsgNpcLock.Add(iObject.plantId);
						ClientSocket.Send((byte)GameProtocol.PhaseObject, (byte)GameProtocol.PhaseObject_Event22, iMsgNpcLock, false, true);
						break;
					default:
						break;
				}
			}
		}
	}

	/// <summary>
	/// Only the player's role reports exits, and only for Trigger objects that are in phase (or
	/// ignorePhase) with exitEventSwitch set, which send Event24.
	/// </summary>
	void OnRoleExitTrigger(GameObject sender)
	{
		if (!isPlayerControl)
		{
			return;
		}

		// 嘗試當作 PlantObject.
		PlantObjectController objectController = sender.GetComponent<PlantObjectController>();
		if (objectController)
		{
			switch (objectController.kind)
			{
				case EPlantObject.Trigger:
					if (!objectController.ignorePhase && objectController.phase != Singleton<Stage>.Inst.phase)
					{
						return;
					}

					if (objectController.exitEventSwitch)
					{
						Packet iMsgEvent24 = new Packet();
						iMsgEvent24.Add(objectController.plantId);
						ClientSocket.Send((byte)GameProtocol.PhaseObject, (byte)GameProtocol.PhaseObject_Event24, iMsgEvent24, false, true);
					}
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// The AI runs only in a fight scene for appearances with an AIID, and in an online battle only
	/// when fightingCanControl is set. When the AI is off, AutoBattle becomes None and the method
	/// returns before the skills are handled.
	/// </summary>
	public void UpdateAI(List<SkillSaveData> skills = null)
	{
		bool AbilityAI = Singleton<Stage>.Inst.IsFightScene() && appearance.AIID != 0;
		if (BattleManager.InOnline && !fightingCanControl)
			AbilityAI = false;

		if (AbilityAI)
		{
			if (AI == null)
			{
				// Added once and then reused. AI.self and its settings are refreshed on every
				// call.
				AI = NGUITools.AddMissingComponent<AIController>(gameObject);
			}

			AI.self = this;
			// Roles that are not player-controlled always attack and use skills. The player's role
			// keeps its chosen setting.
			AI.AutoBattle = isPlayerControl ? AI.AutoBattle : EBattle_Auto.AtkAndSkill;
			AI.UpdateAIID(Singleton<Stage>.Inst.m_isPVP);

			// PVP forces auto on, and the rookie guide can force it off. Otherwise auto keeps its
			// value.
			if (Singleton<Stage>.Inst.m_isPVP)
				AI.auto = true;
			else if (Singleton<RookieGuideMgr>.Inst.IsNeedStopBattleAI)
				AI.auto = false;
			AI.TryExecuteDuration = appearance.characterData.GetAITryDurationSec();
			AI.AIGroupID = force;
			AI.UpdateUnfixedData();
			AI.FeatureFlag = appearance.characterData.GetBeResistFlag();
		}
		else
		{
			if (AI != null)
				AI.AutoBattle = EBattle_Auto.None;

			return;
		}

		if (skills != null)
		{
			this.skills = skills;

			if (fightingCanControl)
			{
				// Player models take skills from Warrior by data index. Other models use battle
				// skills 1 to 3, and only when at least four exist, so entry 0 is left out.
				if (appearance.m_ModelKind == EModelKind.Player)
				{
					AI.settingSkills = Singleton<Warrior>.Inst.GetFightingSkillData(appearance.m_DataIndex);
				}
				else
				{
					List<SkillSaveData> skillsData = appearance.GetBattleSkills();
					if (skillsData.Count >= 4)
						AI.settingSkills = new ushort[] { skillsData[1].ID, skillsData[2].ID, skillsData[3].ID };
				}
			}
		}
	}

	/// <summary>
	/// Needs an appearance. The anchor is created once, then parented at model height and scaled by
	/// appearance.scale times 0.017. hudController is only checked after UpdateHUD, because it can
	/// still be null at that point.
	/// </summary>
	public void InitHUD()
	{
		if (appearance == null)
		{
			return;
		}

		if (hudAnchor == null)
		{
			hudAnchor = new GameObject("HUDAnchor");
		}

		hudAnchor.transform.parent = transform;
		hudAnchor.transform.localPosition = Vector3.up * appearance.height;
		hudAnchor.transform.localScale = Vector3.one * appearance.scale * 0.017f;

		m_ModelController.UpdateHUD();

		if (hudController)
		{
			hudController.transform.localPosition = hudAnchor.transform.position;
			hudController.transform.localScale = hudAnchor.transform.localScale;
			hudController.Initialization(this);
		}
	}

	/// <summary>
	/// The HUD is toggled along with the role, and the animator values are reapplied when the role
	/// is shown again.
	/// </summary>
	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);

		if (hudController)
		{
			hudController.gameObject.SetActive(isActive);
		}

		if (m_ModelController && isActive)
		{
			m_ModelController.UpdateAnimatorValue();
		}
	}

	/// <summary>
	/// Ends any move: restores realMoveSpeed, drops the path and sender, and clears the target so
	/// the 1 s repeat guard no longer applies. It records Clear so that a pending search result is
	/// discarded, finishes a Rush and stops the AI's move command. It leaves MoveDirection and the
	/// animator speed as they are, and StopMove resets those.
	/// </summary>
	void ClearMove()
	{
		if (UIs.GetUI<UIMain>() != null && isPlayerControl)
			UIs.GetUI<UIMain>().OpenMask(false);

		realMoveSpeed = moveSpeed;
		currentPathIndex = 0;
		vectorPath = null;
		moveSender = EMoveSender.None;
		currentTargetPosition = Vector3.zero;
		MoveCounter.Set((int)EMoveRecord.Clear);

		if (roleState == ERoleState.Rush)
		{
			ActionParas iActionParas = new ActionParas();
			RoleAction_RushFinish.Inst.AskToDo(this, ref iActionParas, ProtocolIndex.RushFinish);
		}

		if (AI)
		{
			AI.StopMoveCommand();
		}
	}

	public void StopMove()
	{
		ClearMove();
		MoveDirection = Vector3.zero;
		m_ModelController.Speed = 0f;
	}

	public void CheckAndStopMove()
	{
		// 背後有人打來的時候, 如果自己在移動狀態要停下來.
		if (vectorPath != null)
		{
			StopMove();
		}
	}

	/// <summary>
	/// Only the player's role acts here, and the stage and role ids aren't used. Within 3 units
	/// plus the target's radius, the trigger handler runs at once as if the target were touched.
	/// Otherwise a mask opens, which ClearMove or the trigger closes, and the role paths to the
	/// target.
	/// </summary>
	public void MoveToTargetRole(ushort iTargetStageID, ushort iTargetRoleID, RoleController iTargetRole = null)
	{
		if (iTargetRole == null)
			return;

		TargetRole = iTargetRole;

		if (isPlayerControl)
		{
			if ((iTargetRole.position - position).magnitude <= 3f + iTargetRole.radius)
			{
				OnRoleEnterTrigger(iTargetRole.gameObject);
			}
			else
			{
				UIs.GetUI<UIMain>().OpenMask(true);
				MoveToPosition(iTargetRole.position, true, EMoveSender.Player);
			}
		}
	}

	/// <summary>
	/// Ignored while the role can't move. It clears any path, so LateUpdate uses this direction for
	/// one frame.
	/// </summary>
	public void MoveToDirection(Vector3 direction)
	{
		if (!canMove)
		{
			return;
		}

		currentTargetPosition = Vector3.zero;
		ClearMove();
		MoveDirection = direction;
	}

	/// <summary>
	/// Ignores the same target again within 1 s. Moves not sent by the server stop the AI's move
	/// command, ignore targets within about 0.45 horizontal units (squared 0.2), and queue an AI
	/// command if the auto-playing player's role can't move. In fight scenes, other roles hand the
	/// move to RoleAction_OtherMove and return without walking here. Server moves skip all of this.
	/// </summary>
	public override void MoveToPosition(Vector3 targetPosition, bool findPath, EMoveSender moveSender, Vector3[] iPaths = null)
	{
		if (currentTargetPosition == targetPosition && Time.time < currentTargetTime)
		{
			return;
		}

		if (moveSender != EMoveSender.Server)
		{
			if (AI)
			{
				AI.StopMoveCommand();
			}

			Vector3 difPos = targetPosition - position;
			difPos.y = 0;
			if (difPos.sqrMagnitude < 0.2f)
			{
				return;
			}

			if (!canMove)
			{
				if (moveSender == EMoveSender.Player && isPlayerControl && AI && AI.auto)
				{
					AI.InputManualCommand(ECommandType.Move, targetPosition, 0);
				}
				return;
			}

			if (!isPlayerControl && Singleton<Stage>.Inst.IsFightScene())
			{
				ActionParas iActionParas = new ActionParas(targetPosition, 0, null);
				RoleAction_OtherMove.Inst.AskToDo(this, ref iActionParas, ProtocolIndex.WarriorMove);
				return;
			}

			// The player's own role walks at once; the action tells the battle or the server.
			if (isPlayerControl)
			{
				ActionParas iPlayerParas = new ActionParas(targetPosition, 0, null);
				RoleAction_PlayerMove.Inst.AskToDo(this, ref iPlayerParas, ProtocolIndex.WarriorMove);
			}
		}

		this.moveSender = moveSender;
		currentTargetTime = Time.time + 1f;
		currentTargetPosition = targetPosition;

		// A search only starts while an A* graph is active. Its result arrives in
		// SearchPathCallback. Without a graph, the target is stored but the role doesn't move.
		if (findPath)
		{
			if (UIDebug.battleLog)
			{
				D.LogWarning("Role [" + roleId + "] Move [" + currentTargetPosition + "] " + Time.time);
			}

			if (AstarPath.active != null)
			{
				MoveCounter.Set((int)EMoveRecord.SearchPath);
				seeker.StartPath(transform.position, currentTargetPosition, SearchPathCallback);
			}
		}
		else
		{
			ClearMove();
			// Restores the target that ClearMove just zeroed, so the repeat guard sees it.
			currentTargetPosition = targetPosition;

			// During a sequence, or for targets farther than 10 units (squared distance above
			// 100), the role teleports instead of walking. Otherwise the target becomes a
			// one-point path with its own deadline.
			if (SquencerMgr.IsPlaying || (currentTargetPosition - position).sqrMagnitude > Mathf.Pow(10f, 2f))
			{
				TeleportToPosition(currentTargetPosition, EObjectTeleport.None);
			}
			else
			{
				vectorPath = new List<Vector3>();
				vectorPath.Add(currentTargetPosition);
				moveFailTime = Time.time + (currentTargetPosition - position).magnitude / realMoveSpeed + 0.5f;
			}
		}
	}

	/// <summary>
	/// A Skill teleport turns the afterimage on. WalkObstacle never teleports: player roles ignore
	/// it, and others walk there as a server move. Every other case stops, faces the target, snaps
	/// it to the floor and disables the afterimage.
	/// </summary>
	public void TeleportToPosition(Vector3 targetPosition, EObjectTeleport kind = EObjectTeleport.None)
	{
		if (UIDebug.battleLog)
		{
			D.LogWarning("Role [" + roleId + "] Teleport [" + targetPosition + "] " + Time.time);
		}

		switch (kind)
		{
			case EObjectTeleport.Skill:
				{
					if (stayImage == null)
					{
						stayImage = RoleStayImage.Create(this, 1f, 0.2f, 0.8f, Color.white);
					}
					else
					{
						stayImage.Enable(1f, 0.2f, 0.8f, Color.white);
					}
				}
				break;
			case EObjectTeleport.WalkObstacle:
				{
					if (isPlayerControl || ownerIsPlayer)
					{
						return;
					}
					else
					{
						// 跌入洞穴時
						MoveToPosition(targetPosition, true, EMoveSender.Server);
					}
				}
				return;
			default:
				break;
		}

		StopMove();
		FaceTo(targetPosition);
		transform.position = Singleton<Stage>.Inst.GetFloorPosition(targetPosition, characterController.radius);

		if (stayImage != null)
		{
			stayImage.Disable();
		}
	}

	/// <summary>
	/// Same steps as SearchPathCallback, but it copies waypoints from an array into the reused list
	/// and has no Rush adjustment.
	/// </summary>
	private void SearchNavPath(Vector3[] path)
	{
		if (MoveCounter.GetNewer((int)EMoveRecord.Clear, (int)EMoveRecord.SearchPath) != (int)EMoveRecord.SearchPath)
			return;
		
		realMoveSpeed = moveSpeed;
		currentPathIndex = 0;

		if (vectorPath == null)
			vectorPath = new List<Vector3>();

		vectorPath.Clear();
		for (int i = 0; i < path.Length; ++i)
		{
			vectorPath.Add(path[i]);
		}

		if (vectorPath != null && vectorPath.Count > 0)
			vectorPath.RemoveAt(0);

		if (vectorPath != null && vectorPath.Count > 0)
		{
			if (moveSender == EMoveSender.Server)
			{
				float congruousTime = (vectorPath[vectorPath.Count - 1] - position).magnitude / (moveSpeed * (isPlayerControl || ownerIsPlayer ? 1f : 1.1f));
				float congruousDistance = 0;
				for (int i = 0; i < vectorPath.Count; ++i)
				{
					if (i == 0)
						congruousDistance += (vectorPath[0] - position).magnitude;
					else
						congruousDistance += (vectorPath[i] - vectorPath[i - 1]).magnitude;
				}
				realMoveSpeed = congruousDistance / congruousTime;
			}

			moveFailTime = Time.time + (vectorPath[0] - position).magnitude / realMoveSpeed + 0.5f;
		}
	}

	/// <summary>
	/// Drops the result unless the newest of the Clear and SearchPath records, as GetNewer reports
	/// it, is SearchPath. A failed search leaves no path. The first point is removed, and a Rush
	/// lets the AI adjust the points.
	/// </summary>
	private void SearchPathCallback(Path path)
	{
		if (MoveCounter.GetNewer((int)EMoveRecord.Clear, (int)EMoveRecord.SearchPath) != (int)EMoveRecord.SearchPath)
			return;

		realMoveSpeed = moveSpeed;
		currentPathIndex = 0;
		vectorPath = path.error ? null : path.vectorPath;

		if (vectorPath != null && vectorPath.Count > 0)
			vectorPath.RemoveAt(0);

		if (roleState == ERoleState.Rush && AI != null)
			AI.UpdateRushTargetPos(ref vectorPath);

		if (vectorPath != null && vectorPath.Count > 0)
		{
			// A server move must cover the real path in the time a straight line would take at
			// moveSpeed, or at 1.1 times moveSpeed for roles not tied to the player. For example,
			// straight 10, path 12 and speed 5 for an NPC give a time of about 1.82 s and a speed
			// of about 6.6.
			if (moveSender == EMoveSender.Server)
			{
				float congruousTime = (vectorPath[vectorPath.Count - 1] - position).magnitude / (moveSpeed * (isPlayerControl || ownerIsPlayer ? 1f : 1.1f));
				float congruousDistance = 0;
				for (int i = 0; i < vectorPath.Count; ++i)
				{
					if (i == 0)
						congruousDistance += (vectorPath[0] - position).magnitude;
					else
						congruousDistance += (vectorPath[i] - vectorPath[i - 1]).magnitude;
				}
				realMoveSpeed = congruousDistance / congruousTime;
			}

			moveFailTime = Time.time + (vectorPath[0] - position).magnitude / realMoveSpeed + 0.5f;
		}
	}

	/// <summary>
	/// Does nothing if the skill or its action data is missing. The playback rate is total action
	/// time over iActionTime; for example, 1200 over 600 gives 2. The role faces a staged target
	/// role first, and otherwise iTargetPosition unless that is the default zero vector.
	/// </summary>
	public void SkillStart(ushort iSkillDataID, ushort iActionTime = 0, uint iTargetRoleID = 0, Vector3 iTargetPosition = default(Vector3))
	{
		SkillData iSkillData = GetSkillData(iSkillDataID);
		ActionData iActionData = GetActionData(iSkillDataID);
		if (iSkillData == null || iActionData == null)
		{
			return;
		}

		// <播放時間倍率>
		float EffectTimer = 0f;

		// Playback rate is full action time over the given time; an iActionTime of 0 leaves the
		// rate at 0.
		if (iActionTime != 0)
			EffectTimer = ((float)(iActionData.m_TotalTime) / (float)(iActionTime));

		// 角色面向
		if (Singleton<Stage>.Inst.roles.ContainsKey(iTargetRoleID))
		{
			FaceTo(Singleton<Stage>.Inst.roles[iTargetRoleID].position, true);
		}
		else
		{
			if (iTargetPosition != default(Vector3))
			{
				FaceTo(iTargetPosition, true);
			}
		}

		ushort roleSoundId = 0;

		if (iSkillData.roleSoundId != 0)
		{
			roleSoundId = iSkillData.roleSoundId;
		}

		bool closeup = false;
		UIBattle uiBattle = UIs.GetUI<UIBattle>();
		if (this == Singleton<Stage>.Inst.player && uiBattle != null && uiBattle.isVisible && Singleton<Stage>.Inst.kind != EStage.RealPVP)
		{
			// Random.Range with ints returns 0 to 98, so a rate of 50 gives a close-up 50 times in
			// 99. The close-up offset is the first hit time, or 500 when that is 0.
			if (iActionData.m_CloseUpRate > UnityEngine.Random.Range(0, 99))
			{
				closeup = true;
				ushort CloseUpOffset = iActionData.m_Hits[0];
				if (CloseUpOffset == 0)
				{
					CloseUpOffset = 500;
				}

				Singleton<Stage>.Inst.BossCam.GetComponent<BOSSCam>().SKill_CloseUP(iActionData.m_SpellTime, CloseUpOffset);
			}
		}

		// For roles whose ownerId, less that offset, is the local role's id, any positive close-up
		// rate always gives a close-up.
		if (ownerId - 200000000u == Singleton<Role>.Inst.roleId)
		{
			if (iActionData.m_CloseUpRate > 0)
			{
				closeup = true;
				ushort CloseUpOffset = iActionData.m_Hits[0];
				if (CloseUpOffset == 0)
				{
					CloseUpOffset = 500;
				}

				Singleton<Stage>.Inst.BossCam.GetComponent<BOSSCam>().SKill_CloseUP(this, iActionData.m_SpellTime, CloseUpOffset);
			}
		}

		if (iSkillData.name != 0 && isPlayerControl && uiBattle != null && uiBattle.isVisible)
		{
			Audio.PlayDialogSound(iActionData.m_VoiceId);
			uiBattle.ShowSkillInfo(Text.Get(iSkillData.name), closeup);
		}

		// For example, soundDelay 40 gives 0.4 s, or 0.8 s at a rate of 2.
		float mDelayDestroy = EffectTimer == 0 ? (0.01f * iSkillData.soundDelay) : ((EffectTimer * 0.01f) * iSkillData.soundDelay);

		RoleAttackParas iRoleAttackParas = new RoleAttackParas(iActionData, EffectTimer, 0.001f * iActionTime);
		// The action time is passed in seconds, and only the player's role gets the skill's camera
		// effect.
		m_ModelController.Attack(iRoleAttackParas, isPlayerControl ? iSkillData.cameraEffect : ESkillCameraEffect.None, roleSoundId, mDelayDestroy);

		if (iSkillData.ScopeKind != ESkillScopeKind.None)
		{
			if (isPlayerControl || m_IsGeneral)
				ShowProjection(iSkillDataID, iActionTime, iTargetRoleID, iTargetPosition);
		}
	}

	/// <summary>
	/// Skill distances and scopes are in hundredths. A skill with maxDistance 0 is shown on the
	/// caster, and a role-targeted one on the target. Others are clamped between min and max
	/// distance; for example, min 200, max 800 and a target 12 units away give 8 units. The shape
	/// lasts the action time in seconds and uses a different effect for the player's role.
	/// </summary>
	void ShowProjection(ushort iSkillDataID, ushort iActionTime, uint iTargetRoleID, Vector3 iTargetPosition)
	{
		SkillSaveData iSkillSaveData;
		GetSkillSave(iSkillDataID, out iSkillSaveData);

		if (Singleton<Stage>.Inst.roles.ContainsKey(iTargetRoleID))
			iTargetPosition = Singleton<Stage>.Inst.roles[iTargetRoleID].position;

		Vector3 projectionPosition = Vector3.zero;

		if (iSkillSaveData.maxDistance == 0)
		{
			projectionPosition = position;
		}
		else if (iSkillSaveData.skillData.targetIsRole)
		{
			projectionPosition = iTargetPosition;
		}
		else
		{
			Vector3 offSet = iTargetPosition - position;
			if (offSet.sqrMagnitude < Math.Pow(iSkillSaveData.minDistance * 0.01d, 2d))
				offSet = offSet.normalized * (float)iSkillSaveData.minDistance * 0.01f;
			if (offSet.sqrMagnitude > Math.Pow(iSkillSaveData.maxDistance * 0.01d, 2d))
				offSet = offSet.normalized * (float)iSkillSaveData.maxDistance * 0.01f;
			projectionPosition = offSet + position;
		}

		switch (iSkillSaveData.skillData.ScopeKind)
		{
			case ESkillScopeKind.Circle:
				{
					ProjectionParas iProjectionParas = new ProjectionParas();
					iProjectionParas.m_AspectRatio = 1f;
					iProjectionParas.m_OrthographicSize = (iSkillSaveData.effectScope2 / 100f);
					if (isPlayerControl)
					{
						Effect.Play((ushort)EEffect.ShowRange_1, projectionPosition, Vector3.zero, 0.001f * iActionTime, roleId, iProjectionParas);
					}
					else
					{
						Effect.Play((ushort)EEffect.ShowRange_3, projectionPosition, Vector3.zero, 0.001f * iActionTime, roleId, iProjectionParas);
					}
				}
				break;
			case ESkillScopeKind.Rectangle:
				{
					// A rectangle starts at the caster's side, so its center moves forward by half
					// its length (effectScope2 × 0.005). Its aspect ratio is width over length.
					projectionPosition += (iTargetPosition - position).normalized * iSkillSaveData.effectScope2 * 0.005f;

					Quaternion lookRotation = Quaternion.LookRotation(iTargetPosition - position);
					ProjectionParas iProjectionParas = new ProjectionParas();
					iProjectionParas.m_AspectRatio = iSkillSaveData.effectScope1 / (float)iSkillSaveData.effectScope2;
					iProjectionParas.m_OrthographicSize = (iSkillSaveData.effectScope2 / 100f / 2f);
					if (isPlayerControl)
					{
						Effect.Play((ushort)EEffect.ShowRange_2, projectionPosition, lookRotation.eulerAngles, 0.001f * iActionTime, roleId, iProjectionParas);
					}
					else
					{
						Effect.Play((ushort)EEffect.ShowRange_4, projectionPosition, lookRotation.eulerAngles, 0.001f * iActionTime, roleId, iProjectionParas);
					}
				}
				break;
			default:
				break;
		}
	}

	SkillData GetSkillData(ushort iSkillDataID)
	{
		SkillData iSkillData = null;
		if (!Singleton<Data>.Inst.m_SkillData.TryGetValue(iSkillDataID, out iSkillData))
		{
			D.LogError(" *** SkillData Can't Find: " + iSkillDataID);
			return null;
		}
		return iSkillData;
	}

	/// <summary>
	/// The action data is found through the skill's ActionDataID. It logs a warning and returns
	/// null when the data is missing.
	/// </summary>
	ActionData GetActionData(ushort iSkillDataID)
	{
		ActionData iActionData = null;
		if (!Singleton<Data>.Inst.m_ActionData.TryGetValue(GetSkillData(iSkillDataID).ActionDataID, out iActionData))
		{
			D.LogWarning(" *** SkillDataID:{0}, ActionData Can't Find:{1} ", (object)iSkillDataID, (object)GetSkillData(iSkillDataID).ActionDataID);
			return null;
		}
		return iActionData;
	}

	/// <summary>
	/// Plays every effect sound, plus the voice and skill name for the player's role, without any
	/// animation.
	/// </summary>
	public void SkillStartNoAction(ushort iSkillDataID)
	{
		SkillData iSkillData = GetSkillData(iSkillDataID);
		ActionData iActionData = GetActionData(iSkillDataID);
		if (iSkillData == null || iActionData == null)
		{
			return;
		}

		// 聲音
		for (int i = 0; i < iActionData.m_Effects.Length; i++)
		{
			Audio.PlaySound(iActionData.m_Effects[i].soundId, null, 0);
		}

		if (iSkillData.name != 0 && isPlayerControl)
		{
			Audio.PlayDialogSound(iActionData.m_VoiceId);
			UIBattle battleUI = UIs.GetUI<UIBattle>();
			if (battleUI != null && battleUI.isVisible)
			{
				battleUI.ShowSkillInfo(Text.Get(iSkillData.name));
			}
		}
	}

	public void StopAttack()
	{
		m_ModelController.StopAttack();
	}

	public void Destiny(HitFlag iHitFlag)
	{
		hudController.ShowStatusInfo(iHitFlag, 0, new Color(), ERoleHitKind.BeSkillAttack);
	}

	/// <summary>
	/// Records the attacker (null when it isn't on the stage) and the skill for Dead. Skill hits
	/// with action data and status hits show their numbers through the ShowHit coroutine. A skill
	/// hit without action data shows one number, and an unknown skill id shows none. The HP is set
	/// only after this.
	/// </summary>
	public void Hit(RoleHitParas iHitParas)
	{
		m_Attacker = (Singleton<Stage>.Inst.roles.ContainsKey(iHitParas.AttackerID) ? Singleton<Stage>.Inst.roles[iHitParas.AttackerID] : null);
		m_AttackID = iHitParas.SkillDataID;

		// 中招方式判斷
		switch (iHitParas.HitKind)
		{
			case ERoleHitKind.BeSkillAttack:
				if (Singleton<Data>.Inst.m_SkillData.ContainsKey(iHitParas.SkillDataID))
				{
					ushort iSkillDataID = Singleton<Data>.Inst.m_SkillData[iHitParas.SkillDataID].ActionDataID;
					if (Singleton<Data>.Inst.m_ActionData.ContainsKey(iSkillDataID))
					{
						CoroutineMgr.StartCoroutineEx(ShowHit(iHitParas));
					}
					else
					{
						hudController.ShowStatusInfo(iHitParas.HitFlag, iHitParas.HitValue, iHitParas.GetHUDColor(force == 1), iHitParas.HitKind);
					}
				}
				break;
			case ERoleHitKind.Status:
				CoroutineMgr.StartCoroutineEx(ShowHit(iHitParas));
				break;
			default:
				hudController.ShowStatusInfo(iHitParas.HitFlag, iHitParas.HitValue, iHitParas.GetHUDColor(force == 1), iHitParas.HitKind);
				break;
		}

		CurrentHP = iHitParas.CurrentHP;
		if (iHitParas.CurrentHP == 0)
		{
			// Kill message: a force 2 victim gets the blue team and attacker first, and a force 1
			// victim gets red first plus a camera update. Any exception while building it, for
			// example with no attacker found, skips the message and is logged.
			if (Singleton<Stage>.Inst.m_isPVP)
			{
				try
				{
					string blueForce = Consts.TEXTColor_Blue + Text.Get(80049) + "[-]";
					string redForce = Consts.TEXTColor_Red + Text.Get(80050) + "[-]";
					if (force == 2)
					{
						UIs.AddCenterMessage(string.Format(Text.Get(80051),
							blueForce,
							Consts.TEXTColor_Blue + m_Attacker.RoleName + "[-]",
							redForce,
							Consts.TEXTColor_Red + RoleName + "[-]"), false);
					}
					if (force == 1)
					{
						UIs.AddCenterMessage(string.Format(Text.Get(80051),
							redForce,
							Consts.TEXTColor_Red + m_Attacker.RoleName + "[-]",
							blueForce,
							Consts.TEXTColor_Blue + RoleName + "[-]"), false);
						UIs.GetUI<UIBattle_PVP>().CameraTargetUpdate();
					}
					Extension.PlayKillVoice(m_Attacker);
				}
				catch
				{
					D.Log("✪✪✪✪✪✪✪✪✪✪✪✪ pvp  死亡喊話error ");
				}
			}
			else if (Singleton<Stage>.Inst.kind == EStage.Activity_Expedition && force == 2)
			{
				Extension.PlayKillVoice(m_Attacker);
			}

			if (m_IsGeneral && appearance.rankadd == ERankAdd.BoosDeadShow)
			{
				OnShowHUD(false);
				Singleton<Stage>.Inst.PlayStageShow(EStageShow.GeneralDisappear, roleId, iHitParas.AttackerID);
			}

			// Only decides the death style. The death itself runs when the state becomes Dead.
			DeadKind(iHitParas);
		}
	}

	/// <summary>
	/// One number is shown for a status hit, plus one for each nonzero hit time in the action. The
	/// numbers are spaced by the gap between the first two hit times, converted from milliseconds
	/// to seconds.
	/// </summary>
	IEnumerator ShowHit(RoleHitParas iHitParas)
	{
		// 跳幾次傷害.
		int _ShowCount = 0;
		// 傷害輸出方向
		int _HitValueDir = UnityEngine.Random.Range(0, 2);
		// 每次傷害間隔時間.
		float _IntervalTime = 0f;
		// 傷害數值
		int[] _HitValues = new int[3];
		// 播放特效判斷
		ActionData _ActionData = null;
		StatusData _StatusData = null;

		RoleController _Attacker = (Singleton<Stage>.Inst.roles.ContainsKey(iHitParas.AttackerID) ? Singleton<Stage>.Inst.roles[iHitParas.AttackerID] : null);

		if (Singleton<Data>.Inst.m_StatusData.ContainsKey(iHitParas.StatusDataID))
		{
			_StatusData = Singleton<Data>.Inst.m_StatusData[iHitParas.StatusDataID];
			_ShowCount = 1;
			_HitValues[0] = iHitParas.HitValue;
		}

		if (Singleton<Data>.Inst.m_SkillData.ContainsKey(iHitParas.SkillDataID))
		{
			ushort _ActionID = Singleton<Data>.Inst.m_SkillData[iHitParas.SkillDataID].ActionDataID;
			_ActionData = Singleton<Data>.Inst.m_ActionData[_ActionID];
			for (ushort j = 0; j < _ActionData.m_Hits.Length; j++)
			{
				if (_ActionData.m_Hits[j] != 0)
				{
					// 算出公式中的跳傷次數
					_ShowCount += 1;
				}
			}
			_IntervalTime = (_ActionData.m_Hits[1] - _ActionData.m_Hits[0]) / 1000f;
			if (iHitParas.HitValue == 0 || _ShowCount == 1)
			{
				_HitValues[0] = iHitParas.HitValue;
			}
			else if (_ShowCount == 2)
			{
				_HitValueDir = 1;
				_HitValues[1] = iHitParas.HitValue / _ShowCount;
				_HitValues[0] = iHitParas.HitValue - _HitValues[1];
			}
			else if (_ShowCount == 3)
			{
				_HitValueDir = 1;
				_HitValues[2] = iHitParas.HitValue / _ShowCount;
				_HitValues[1] = _HitValues[2];
				_HitValues[0] = iHitParas.HitValue - _HitValues[2] - _HitValues[1];
			}
		}

		for (int i = 0; i < _ShowCount; i++)
		{
			hudController.ShowStatusInfo(iHitParas.HitFlag, _HitValues[i], iHitParas.GetHUDColor(force == 1), iHitParas.HitKind);

			if (_ActionData != null)
			{
				// The main hurt effect is used when the attacker is player-controlled, a general,
				// or not found. Other attackers get the minor one.
				if (_Attacker != null)
				{
					if (_Attacker.isPlayerControl || _Attacker.m_IsGeneral)
					{
						m_ModelController.Hit(_ActionData.m_Effects, ESkillEffectTiming.Hurt_Main, iHitParas.ShowMotion);
					}
					else
					{
						m_ModelController.Hit(_ActionData.m_Effects, ESkillEffectTiming.Hurt_Minor, iHitParas.ShowMotion);
					}
				}
				else
				{
					m_ModelController.Hit(_ActionData.m_Effects, ESkillEffectTiming.Hurt_Main, iHitParas.ShowMotion);
				}
			}
			
			if (_StatusData != null)
			{
				m_ModelController.Hit(_StatusData.effects, ESkillEffectTiming.Hurt_Main, iHitParas.ShowMotion);
			}

			yield return new WaitForSeconds(_IntervalTime);
		}
	}

	/// <summary>
	/// A hit with no skill never rolls. Otherwise the absolute damage is compared with a share of
	/// maxHp: over 10% for soldiers, 15% for captains and 20% for every other rank. For example,
	/// maxHp 1000 and a soldier hit of 150 gives true.
	/// </summary>
	void DeadKind(RoleHitParas iHitParas)
	{
		double Percent = 0;
		double Tempblood = Math.Abs(iHitParas.HitValue);

		m_DeadKnockAir = false;

		if (iHitParas.SkillDataID == 0)
		{
			m_DeadKnockAir = false;
		}
		else if (m_IsMob || m_IsCaptain)
		{
			if (iHitParas.HitFlag[EHitFlag.Critical] == true)
			{
				m_DeadKnockAir = true;
			}

			if (m_IsMob)
			{
				m_DeadKnockAir = Tempblood > (maxHp * 10d / 100d) ? true : false;
			}
			else
			{
				m_DeadKnockAir = Tempblood > (maxHp * 15d / 100d) ? true : false;
			}
		}
		else
		{
			m_DeadKnockAir = Tempblood > (maxHp * 20d / 100d) ? true : false;
		}
	}

	/// <summary>
	/// The roll death is used only for skeletons ordered below Warrior_S. Treasures are created for
	/// the local player's role when it exists, and roles tied to the player report their death to
	/// the stage with 2 s.
	/// </summary>
	void Dead()
	{
		StopMove();
		RemoveAllStatus();

		if (m_DeadKnockAir && m_ModelController.m_Skeleton < (int)EModelSkeleton.Warrior_S)
		{
			m_ModelController.Dead(EDeadKind.Roll, m_Attacker, m_AttackID);
		}
		else
		{
			m_ModelController.Dead(EDeadKind.Normal, m_Attacker, m_AttackID);
		}

		if (Singleton<Stage>.Inst.player != null)
			TreasureController.CreateTreasures(Singleton<Stage>.Inst.player.roleId, roleId, TreasuresNum);
		
		if (isPlayerControl || ownerIsPlayer)
		{
			Singleton<Stage>.Inst.CheckRoleDead(isPlayerControl, 2f);
		}
	}

	/// <summary>
	/// Uses effect slot 2 of the skill's action for both the particle, when effects are enabled,
	/// and the sound.
	/// </summary>
	public void SummonerEffect(ushort iSkillData_ID)
	{
		ActionData iActionData = GetActionData(iSkillData_ID);
		if (iActionData == null)
		{
			return;
		}

		// 特效
		if (Singleton<Setting>.Inst.effectEnable)
		{
			ParticlePart particlePart = new ParticlePart();
			particlePart.flag = 0;
			Effect.Play(iActionData.m_Effects[2].particleId, false, m_ModelController, particlePart, 1f, 1f, 0f, 0f, null);
		}

		// 聲音
		if (iActionData.m_Effects[2].soundId != 0)
		{
			Audio.PlaySound(iActionData.m_Effects[2].soundId, transform, 0);
		}
	}

	/// <summary>
	/// canMove and m_Attacking are read before and after state changes, so each transition below
	/// acts only on the change itself. Dead runs on entry to Dead, and KnockBack stops the attack
	/// on entry.
	/// </summary>
	public void SetState(ERoleState iRoleState)
	{
		if (UIDebug.battleLog)
		{
			D.LogWarning("Role[{0}] Change RoleState From: {1} To: {2}", roleId, state, iRoleState);
		}

		ERoleState prevState = state;
		bool prevCanMove = canMove;
		bool prevLoopAttack = loopAttack;
		bool start_Attacking = m_Attacking;

		state = iRoleState;

		// An auto-playing AI returning to None has its timer zeroed.
		if (AI && AI.auto && prevState != ERoleState.None && state == ERoleState.None)
		{
			AI.updateAITime = 0f;
		}

		// 停止動作或攻擊停止移動
		if (isPlayerControl || ownerIsPlayer)
		{
			if (prevCanMove == true && canMove == false)
			{
				m_ModelController.Speed = 0f;
			}
		}

		// 突刺
		if (prevState != ERoleState.Rush && state == ERoleState.Rush)
		{
			m_ModelController.Animator.SetBool(Consts.MecanimB_Assault, true);
		}
		else if (prevState == ERoleState.Rush && state != ERoleState.Rush)
		{
			m_ModelController.Animator.SetBool(Consts.MecanimB_Assault, false);
		}

		// 旋風斬
		if (state == ERoleState.LoopAttack)
		{
			m_ModelController.Animator.SetBool(Consts.MecanimB_Whirlwind, true);
			ParticlePart particlePart = new ParticlePart();
			particlePart.flag = 8;
			Effect.Play((ushort)EEffect.RollingAxe, true, m_ModelController, particlePart);
		}
		else if (prevState == ERoleState.LoopAttack && state != ERoleState.LoopAttack)
		{
			m_ModelController.Animator.SetBool(Consts.MecanimB_Whirlwind, false);
			Effect.Stop((ushort)EEffect.RollingAxe, m_ModelController.Animator.transform);
		}

		// 死亡
		if (prevState != ERoleState.Dead && state == ERoleState.Dead)
		{
			Dead();
		}

		// 被打飛
		if (prevState != ERoleState.KnockBack && state == ERoleState.KnockBack)
		{
			StopAttack();
		}

		// When an attack ends, the player's role takes back its bone camera unless the scene is
		// changing, and effects owned by this role are cleared.
		if (start_Attacking == true && m_Attacking == false)
		{
			if(Singleton<Stage>.Inst.state != EStageState.ChangeScene && isPlayerControl)
			{
				CameraController.Inst.ReplaceCameraTransform(m_ModelController.m_BoneCamera);
			}
            m_ModelController.ClearEffect(true, true, true, false, false);
            Effect.StopByOwnerID(roleId);
		}
	}

	/// <summary>
	/// Duplicates and unknown ids are ignored. While the model loads, particles and sounds are
	/// skipped, and UpdateBodyEnd replays them. The animation check runs before base.AddStatus adds
	/// this id, so it only finds statuses already present that share the animation.
	/// </summary>
	public override void AddStatus(ushort iStatusID, uint ownerRoleId = 0, bool updateLook = true)
	{
		if (status.Contains(iStatusID))
		{
			return;
		}

		StatusData iStatusData;
		if (!Singleton<Data>.Inst.m_StatusData.TryGetValue(iStatusID, out iStatusData))
		{
			return;
		}

		if (UIDebug.battleLog)
		{
			D.Log("Role({0}) Add Status({1})", roleId, iStatusID);
		}

		if (updateLook)
		{
			if (!loadingModel)
			{
				for (int i = 0; i < iStatusData.effects.Length; i++)
				{
					// 特效
					if (iStatusData.effects[i].particleId != 0 && Singleton<Setting>.Inst.effectEnable)
					{
						switch (iStatusData.effects[i].timing)
						{
							case ESkillEffectTiming.ActionStart_Main:
								Effect.Play(iStatusData.effects[i].particleId, true, m_ModelController, iStatusData.effects[i].particlePart, 1f, 1f, 0f, 0f, null, roleId);
								break;
							case ESkillEffectTiming.ActionHit:
								Effect.Play(iStatusData.effects[i].particleId, true, m_ModelController, iStatusData.effects[i].particlePart, 1f, 1f, 1.5f, 0f, null, roleId);
								break;
							default:
								break;
						}
					}

					// 聲音
					if (iStatusData.effects[i].soundId != 0 && Singleton<Setting>.Inst.soundEnable)
					{
						Audio.PlaySound(iStatusData.effects[i].soundId, transform, 0f);
					}
				}
			}

			// 播動畫
			bool _IsRolePlayAnimation = (iStatusData.roleAnimation == EStatusAnimation.None) ? false : true;
			foreach (ushort _StatusID in status)
			{
				if (Singleton<Data>.Inst.m_StatusData.ContainsKey(_StatusID))
				{
					if (_IsRolePlayAnimation && Singleton<Data>.Inst.m_StatusData[_StatusID].roleAnimation == iStatusData.roleAnimation)
					{
						_IsRolePlayAnimation = false;
						break;
					}
				}
			}
			
			if (_IsRolePlayAnimation)
			{
				switch (iStatusData.roleAnimation)
				{
					case EStatusAnimation.Dizzy:
						m_ModelController.Animator.SetBool(Consts.MecanimB_Dizzy, true);
						break;
					default:
						break;
				}
			}
		}

		base.AddStatus(iStatusID, ownerRoleId, updateLook);
		UpdateStatusEffect();
	}

	public override void RemoveAllStatus()
	{
		if (status.Count == 0)
		{
			return;
		}

		// Copied first, because RemoveStatus changes the status collection while the loop runs.
		ushort[] tempStatus = new ushort[status.Count];
		status.CopyTo(tempStatus);

		for (int i = 0; i < tempStatus.Length; i++)
		{
			RemoveStatus(tempStatus[i]);
		}
	}

	/// <summary>
	/// The base removal comes first, so the animation check only sees the statuses that remain.
	/// Each ActionStart_Main effect stops the first attached effect with the same particle. The
	/// animation is cleared only if no remaining status uses it.
	/// </summary>
	public override void RemoveStatus(ushort iStatusID)
	{
		if (UIDebug.battleLog)
		{
			D.LogWarning("Role [" + roleId + "] Remove Status [" + iStatusID + "] " + Time.time);
		}

		if (!status.Contains(iStatusID))
		{
			return;
		}
		base.RemoveStatus(iStatusID);

		// 移除這個Status時，如果其他的Status也有一樣的動作要執行，就不要做
		StatusData iStatusData;
		if (Singleton<Data>.Inst.m_StatusData.TryGetValue(iStatusID, out iStatusData))
		{
			for (int i = 0; i < iStatusData.effects.Length; i++)
			{
				if(iStatusData.effects[i].timing == ESkillEffectTiming.ActionStart_Main)
				{
					List<Effect.EffectData> attaches = m_ModelController.effAttach.attaches;
					for (int j = 0; j < attaches.Count; j++)
					{
						if (iStatusData.effects[i].particleId == attaches[j].particleId)
						{
							Effect.Stop(attaches[j]);
							break;
						}
					}
				}
			}

			bool _IsRolePlayAnimation = (iStatusData.roleAnimation == EStatusAnimation.None) ? false : true;
			foreach (ushort _StatusID in status)
			{
				if (Singleton<Data>.Inst.m_StatusData.ContainsKey(_StatusID))
				{
					if (_IsRolePlayAnimation && Singleton<Data>.Inst.m_StatusData[_StatusID].roleAnimation == iStatusData.roleAnimation)
					{
						_IsRolePlayAnimation = false;
						break;
					}
				}
			}
			if (_IsRolePlayAnimation)
			{
				switch (iStatusData.roleAnimation)
				{
					case EStatusAnimation.Dizzy:
						m_ModelController.Animator.SetBool(Consts.MecanimB_Dizzy, false);
						break;
					default:
						break;
				}
			}
			UpdateStatusEffect();
		}
	}

	/// <summary>
	/// With iReset, every attached effect is stopped and the ActionStart_Main particles of all
	/// current statuses are replayed, when effects are enabled.
	/// </summary>
	public void UpdateStatusEffect(bool iReset = false)
	{
		if (iReset && m_ModelController.effAttach)
		{
			List<Effect.EffectData> attaches = m_ModelController.effAttach.attaches;
			for (int j = 0; j < attaches.Count; j++)
			{
				Effect.Stop(attaches[j]);
			}
		}

		foreach (ushort _StatusID in status)
		{
			StatusData iStatusData = null;
			if (!Singleton<Data>.Inst.m_StatusData.TryGetValue(_StatusID, out iStatusData)) continue;
			if (iReset)
			{
				for (int i = 0; i < iStatusData.effects.Length; i++)
				{
					if (iStatusData.effects[i].timing == ESkillEffectTiming.ActionStart_Main && iStatusData.effects[i].particleId != 0 && Singleton<Setting>.Inst.effectEnable)
					{
						Effect.Play(iStatusData.effects[i].particleId, true, m_ModelController, iStatusData.effects[i].particlePart, 1f, 1f, 0f, 0f, null, roleId);
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the inactive template role with model, capsule and pathfinding components, kept
	/// across scene loads.
	/// </summary>
	public static GameObject MakePrefab()
	{
		GameObject rc = new GameObject("EmptyRole");
		rc.layer = (int)ELayerMask.Role;

		RoleController roleController = rc.AddComponent<RoleController>();
		roleController.m_ModelController = rc.AddComponent<ModelController>();
		roleController.characterController = rc.AddMissingComponent<CharacterController>();

		roleController.seeker = rc.AddComponent<Seeker>();
		roleController.funnelModifier = rc.AddComponent<Pathfinding.FunnelModifier>();
		roleController.radiusModifier = rc.AddComponent<RadiusModifier>();

		UnityEngine.Object.DontDestroyOnLoad(rc);

		rc.SetActive(false);

		return rc;
	}

	/// <summary>
	/// The state is set before InitAppearance. The rank comes from npcStageData and stays None when
	/// there is no entry, and generals and protected roles register with Stage.
	/// </summary>
	public void DoStart(bool iShowImmediate, bool isStatic)
	{
		loadingModel = false;
		state = isStatic ? ERoleState.Static : ERoleState.None;
		InitAppearance(iShowImmediate);
		InitEventListener();

		if (isPlayerControl)
		{
			UIBattle uiBattle = UIs.GetUI<UIBattle>();
			if (uiBattle != null && uiBattle.isVisible)
			{
				uiBattle.UpdateUI();
			}
		}

		// npc稀有度, 以及更新.
		m_NpcRank = ENpcRank.None;
		if (Singleton<Data>.Inst.npcStageData.ContainsKey(npcStageId))
		{
			NpcStageData iNpcStageData = Singleton<Data>.Inst.npcStageData[npcStageId];
			m_NpcRank = iNpcStageData.rank;

			switch (m_NpcRank)
			{
				case ENpcRank.General:
					Singleton<Stage>.Inst.GeneralRoleAppear(this);
					break;
				case ENpcRank.Protect:
					Singleton<Stage>.Inst.ProtectRoleAppear(this);
					break;
				default:
					break;
			}
		}

		// Role id 4, or any role appearing in a PVP stage in Normal state, gets the entrance sound
		// and, when effects are enabled, the entrance effect.
		if (roleId == 4 || (Singleton<Stage>.Inst.m_isPVP && Singleton<Stage>.Inst.state == EStageState.Normal))
		{
			// 登場聲音與特效.
			Audio.PlaySound(3049);
			if (Singleton<Setting>.Inst.effectEnable)
			{
				Effect.Play((ushort)EEffect.Dadoo, false, 0, position, Vector3.zero, 1f, 1f, 0f, 0f, null, roleId);
			}
		}

		//因為在DoStart時，AI初始化時相關Role還沒建立，所以在這次用玩後一次幫相關資料指其AI
		HashSet<uint> _ActorIdColl = Singleton<Stage>.Inst.GetRoleIdByOwnerId(roleId);
		if (_ActorIdColl != null)
		{
			foreach (uint actorId in _ActorIdColl)
			{
				if (Singleton<Stage>.Inst.roles.ContainsKey(actorId) && Singleton<Stage>.Inst.roles[actorId].AI)
				{
					Singleton<Stage>.Inst.roles[actorId].AI.owner = this;
				}
			}
		}
	}

	/// <summary>
	/// The stage and role ids are saved first. After the optional 2 s wait (ShowEnd sets HP to 0
	/// first), the removal is skipped if the stage changed or this reused object now holds another
	/// role.
	/// </summary>
	public IEnumerator Disappear(EObjectDisappear iDisappearKind)
	{
		uint iTempRoleID = roleId;
		ushort iTempStageID = Singleton<Stage>.Inst.stageId;

		if (AI)
		{
			AI.AIGroupID = 0;
		}

		switch (iDisappearKind)
		{
			case EObjectDisappear.Immediate:
				if (roleId == 4)
				{
					Audio.PlaySound(3048);
					Effect.Play((ushort)EEffect.FlyingDadoo, false, 0, position, Vector3.zero, 1f, 1f, 0f, 0f, null, roleId);
				}
				break;
			case EObjectDisappear.ShowEnd:
				CurrentHP = 0;
				yield return new WaitForSeconds(2f);
				break;
		}

		if (iTempStageID != Singleton<Stage>.Inst.stageId || iTempRoleID != roleId)
		{
			yield break;
		}

		Singleton<Stage>.Inst.RoleDisappear(roleId);
	}

	public int AryIndex { get; set; }

	public void DoReset()
	{
	}

	/// <summary>
	/// Resets the object for reuse: the move first, then appearance, target, statuses, facing and
	/// interface. base.RemoveAllStatus skips the per-status effect and animation work, because the
	/// model is cleared below anyway. The AI, model, afterimage, listener, move records and
	/// treasure count are reset too.
	/// </summary>
	public void DoClear()
	{
		ClearMove();
		gravityActive = true;
		loadingModel = false;

		appearance = null;
		currentTargetTime = 0f;
		currentTargetPosition = Vector3.zero;

		base.RemoveAllStatus();

		focusRole = null;
		faceDirection = Vector3.zero;
		m_InterFaceKind = EInterFaceKind.None;

		if (GetComponent<BoxCollider>() != null)
		{
			GameObject.Destroy(GetComponent<BoxCollider>());
		}

		if (Singleton<Stage>.Inst.GeneralRoleController == this)
		{
			UIBattle uiBattle = UIs.GetUI<UIBattle>();
			if (uiBattle != null && uiBattle.isVisible)
			{
				uiBattle.UpdateGeneralRoleAppear();
			}
		}

		if (AI)
		{
			AI.Clear();
		}

		if (m_ModelController)
		{
			m_ModelController.Clear();
		}

		if (stayImage)
		{
			GameObject.Destroy(stayImage.gameObject);
		}

		if (eventListener)
		{
			eventListener.gameObject.SetActive(false);
		}

		MoveCounter.Clear();

		TreasuresNum = 0;
	}

	public void ChangeAnimation(ERoleState prevSt, ERoleState nextSt)
	{
	}
}
