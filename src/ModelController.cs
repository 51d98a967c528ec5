/*
 * Loads and drives a role's visible model. UpdateBody is a coroutine that fetches a combined model
 * for an appearance, parents it, finds bones, adds shadow, dust and direction effects, then
 * signals the end through RoleController.UpdateBodyEnd or its own UpdateBodyEnd callback. After a
 * model and its Animator are in place, Attack, Hit, Dead, Break and the Speed and motion setters
 * write Mecanim parameters, while Update each frame syncs the run flag and counts down attack
 * timing. Attack and Hit queue skill effects per timing in SkillParticleEffects, PlayEffect fires
 * them and drops one-shot entries, and ClearEffect empties chosen queues. Most animation calls
 * return early with no Animator or controller, so they do nothing until a body has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class ModelController : MonoBehaviourEx
{
	/// <summary>
	/// Type of m_ModelEndCallBack, which UpdateBodyEnd calls at most once per assignment.
	/// </summary>
	public delegate void UpdateBodyEndCall();

	/// <summary>
	/// Name of the spine bone GetBone looks for; the bone found becomes the camera follow target in
	/// Attack.
	/// </summary>
	private const string Bone_Spine = "Bip01 Spine";
	/// <summary>
	/// Name given to the camera anchor object GetBone creates, which it then finds again by this
	/// same name.
	/// </summary>
	private const string Bone_Camera = "Bone_Camera";

	/// <summary>
	/// Holds one list of queued effects per timing slot. The indexer maps a timing to a slot by
	/// subtracting one from its byte value, so the timings used must be numbered from 1 up to the
	/// slot count.
	/// </summary>
	internal class SkillParticleEffects
	{
		/// <summary>
		/// Slot count shared by every instance and set once by the static constructor.
		/// </summary>
		private static int arycnt;
		internal List<SimpleSkillEffect>[] effects;

		internal List<SimpleSkillEffect> this[ESkillEffectTiming etm] {
			get {
				// A timing whose byte value is 3 reads effects[2]; a timing cast to 0 would index
				// -1 and throw.
				return effects[(byte)etm - 1];
			}
		}
		static SkillParticleEffects ()
		{
			// One fewer than the number of enum members, e.g. 8 members give 7 lists.
			arycnt = Enum.GetValues (typeof(ESkillEffectTiming)).Length - 1;
		}
		internal SkillParticleEffects ()
		{
			// Every slot gets an empty list up front, so the indexer never hands back null.
			effects = new List<SimpleSkillEffect>[arycnt];
			for (int i = 0; i < arycnt; i++)
				effects [i] = new List<SimpleSkillEffect>();
		}
		/// <summary>
		/// Empties each list but keeps the list objects, so references obtained through the indexer
		/// stay valid.
		/// </summary>
		internal void ClearAll ()
		{
			for(int i=0;i<effects.Length;i++)
				effects [i].Clear ();
		}
	}

	/// <summary>
	/// One-shot hook: UpdateBodyEnd invokes it and sets it to null, so it must be assigned again
	/// before each load that should report back.
	/// </summary>
	public UpdateBodyEndCall m_ModelEndCallBack;
	public RoleController m_RoleController;
	public AttachedEffects effAttach;

	public GameObject m_Model;

	/// <summary>
	/// Motion kind and value from the last UpdateBody, kept so UpdateAnimatorValue can apply them
	/// again, e.g. from OnEnable.
	/// </summary>
	private EModelMotionKind m_IdleKind;
	private float MotionID;
	public Animator Animator;
	public MecanimController m_MecanimController;
	public SkinnedMeshRenderer renderer;
	public HUDController m_HUDController;

	/// <summary>
	/// Set by UpdateBody and read by SetModelMotion for the weapon; while it is null
	/// UpdateAnimatorValue does nothing.
	/// </summary>
	private Appearance Appearance;
	private Transform m_BoneBody;

	public Transform m_BoneCenter;
	public Transform m_BoneCamera;

	private GameObject Effect_Shadow;
	private GameObject Effect_MoveDust;
	private GameObject Effect_Direction;

	/// <summary>
	/// Copied from the combine parameters only when a new prefab or material pair is loaded.
	/// </summary>
	public byte m_Skeleton;
	
	private string currentName = string.Empty; // 必须是组合后的名字
	/// <summary>
	/// Prefab and material of the model now shown; UpdateBody reloads only when one of them
	/// differs, and emptying both forces a reload.
	/// </summary>
	private string m_CurrentPrefab = string.Empty;
	private string m_CurrentAvatar = string.Empty;

	private float m_AttackTotalEndTime; // 经过这个时间恢复动作速度
	/// <summary>
	/// Seconds left before the SpellEnd trigger fires, zero when idle; PlayEffect also reads it as
	/// advance or delay time for spell effects.
	/// </summary>
	private float m_AttackFrontEndTime;
	/// <summary>
	/// Queued effects persist across attacks until played as one-shot or removed by ClearEffect.
	/// </summary>
	SkillParticleEffects skillParticleEffects = new SkillParticleEffects();

	public Appearance m_Appearance {
		get { return this.Appearance; }
	}

	void OnEnable ()
	{
		// Applies the remembered motion again, then restarts only the looping attached effects.
		UpdateAnimatorValue ();
		if (gameObject.activeInHierarchy && effAttach != null && effAttach.attaches.Count > 0)
		{
			for (int index = 0; index < effAttach.attaches.Count; index++)
			{
				if (effAttach.attaches[index].IsLoop)
				{
					effAttach.attaches[index].Play();
				}
			}
		}
	}

	// Awake, not Start: a role's model can load within the frame its pooled object comes alive,
	// before Start, and its end goes to the role (RoleController.UpdateBodyEnd) only through this.
	void Awake ()
	{
		m_RoleController = GetComponent<RoleController> ();
		// Each component gets its own AttachedEffects; OnEnable reads its attaches list.
		effAttach = this.gameObject.AddComponent<AttachedEffects>();
	}

	void Update ()
	{
		// All per-frame syncing pauses while the base layer is blending between states.
		if(Animator && !Animator.IsInTransition(0))
		{
			// 攻击重置
			if(m_AttackTotalEndTime != 0f && Time.time > m_AttackTotalEndTime)
			{
				Animator.speed = 1f;
				m_AttackTotalEndTime = 0f;
			}
			

			// A positive Speed parameter sets Run and discards any pending Hit trigger, so the run
			// flag follows the speed every frame.
			if(Animator.GetFloat(Consts.MecanimF_Speed) > 0)
			{
				Animator.SetBool(Consts.MecanimB_Run, true);

				if(Animator.GetBool(Consts.MecanimT_Hit))
				{
					Animator.ResetTrigger(Consts.MecanimT_Hit);
				}
			}
			else
			{
				Animator.SetBool (Consts.MecanimB_Run, false);
			}

			// Example: GetFrontTime 450 ms gives 0.45 s; once frames totalling 0.45 s have passed,
			// SpellEnd fires a single time and the counter stays at zero.
			if(m_AttackFrontEndTime != 0f)
			{
				m_AttackFrontEndTime -= Time.deltaTime;
				
				if(m_AttackFrontEndTime <= 0f)
				{
					m_AttackFrontEndTime = 0f;
					
					Animator.SetTrigger(Consts.MecanimT_SpellEnd);
				}
			}

		}
	}

	/// <summary>
	/// Destroys the model and drops the renderer and Animator references. Shadow, dust and
	/// direction objects are children of the model and go with it. The HUD is only hidden. Emptying
	/// the names makes the next UpdateBody reload even for the same appearance.
	/// </summary>
	public void Clear ()
	{
		if (renderer) {
			renderer = null;
		}

		if (m_Model) {
			Destroy (m_Model);
		}

		if (Animator) {
			Animator = null;
		}
		
		if(m_HUDController)
		{
			m_HUDController.gameObject.SetActive(false);
		}

		m_CurrentPrefab = string.Empty;
		m_CurrentAvatar = string.Empty;
	}

	/// <summary>
	/// Coroutine that shows iAppearance under parent. The use kind selects scaling, layer, bone
	/// lookup, shadow and how completion is reported.
	/// </summary>
	public IEnumerator UpdateBody (
		Transform parent, 
		Appearance iAppearance, 
		EModelUseKind iModelUseKind = EModelUseKind.User3D, 
		EModelMotionKind iMotion = EModelMotionKind.Idle,
		float iMotionID = 1)
	{
		string _CombinedName = CombineManager.GetCombineName (iAppearance);
		// Stamps the latest request; after the load yields, a different value means a newer call
		// has taken over.
		currentName = _CombinedName;
		m_IdleKind = iMotion;
		MotionID = iMotionID;
		Appearance = iAppearance;

		CombineModelParas _ModelParas = iAppearance.m_CombineModelParas;

		// Loads only when prefab or material changed; otherwise the existing model is reused and
		// only its animation and effects are refreshed.
		if (m_CurrentPrefab != _ModelParas.ModelName || m_CurrentAvatar != _ModelParas.MaterialName) 
		{
			m_Skeleton = (byte)_ModelParas.m_Skeleton;
			// Names are recorded before the load yields, so a second call with the same appearance
			// during the wait takes the reuse branch.
			m_CurrentPrefab = _ModelParas.ModelName;
			m_CurrentAvatar = _ModelParas.MaterialName;
			
			RMSUnityObject _RmsObj = new RMSUnityObject();
			// Waits until CombineManager.GetCombineModel has filled _RmsObj.data, which stays null
			// on failure.
			yield return CoroutineMgr.StartCoroutineEx(CombineManager.GetCombineModel(_CombinedName, iAppearance, _RmsObj)).coroutine;

			// A newer request replaced this one during the wait, so this result is not attached;
			// only User3D tells the role it has ended.
			if (!currentName.Equals (_CombinedName)) {
				if (iModelUseKind == EModelUseKind.User3D) {
					CoroutineMgr.StartCoroutineEx (m_RoleController.UpdateBodyEnd ());
				}

				yield break;
			}

			// Load failed: the names are emptied so the next call tries again. User3D notifies the
			// role, User2D fires its own end callback, and UserAnimation gets no notice.
			if (_RmsObj.data == null) {
				m_CurrentPrefab = string.Empty;
				m_CurrentAvatar = string.Empty;

				if (iModelUseKind == EModelUseKind.User3D) {
					CoroutineMgr.StartCoroutineEx (m_RoleController.UpdateBodyEnd ());
				}

				if (iModelUseKind == EModelUseKind.User2D) {
					CoroutineMgr.StartCoroutineEx (UpdateBodyEnd ());
				}

				yield break;
			}

			// The old model is destroyed only once a new one is ready, so a failed or superseded
			// load leaves it in place.
			if (m_Model) {
				Destroy (m_Model);
			}

			if (Animator) {
				Animator = null;
			}

			Vector3 _Scale; _Scale = new Vector3 ();

			m_Model = (GameObject)_RmsObj.data;
			m_Model.name = _CombinedName;
			// Local scale is saved before reparenting and written back, because assigning
			// transform.parent keeps world scale and can change localScale.
			_Scale = m_Model.transform.localScale;

			m_Model.transform.parent = parent;
			m_Model.transform.localPosition = Vector3.zero;
			m_Model.transform.localRotation = Quaternion.identity;
			m_Model.transform.localScale = _Scale;

			// User2D moves the whole hierarchy to layer 5 and turns off root motion. UserAnimation
			// keeps the prefab scale, and the other kinds multiply it by appearance.scale, e.g. 1
			// × 1.2 gives 1.2.
			if (iModelUseKind == EModelUseKind.User2D) {
				m_Model.transform.localScale = _Scale;
				Function.SetLayer (m_Model.transform, 5);

				m_Model.GetComponent<Animator>().applyRootMotion = false;
			} else if (iModelUseKind == EModelUseKind.UserAnimation) {
				m_Model.transform.localScale = _Scale;
			} else {
				m_Model.transform.localScale *= iAppearance.scale;
			}

			m_Model.SetActive (true);
			// The first SkinnedMeshRenderer, inactive children included, becomes the renderer;
			// with none it is null.
			SkinnedMeshRenderer[] renderers = m_Model.GetComponentsInChildren<SkinnedMeshRenderer> (true);
			renderer = renderers != null && renderers.Length > 0 ? renderers [0] : null;

			// Bones are only searched for User3D, so the other kinds keep whatever bone references
			// they had before.
			GetBone (iModelUseKind);
		} else {
			// Reuse branch with no model ends without any notification.
			if (m_Model == null) {
				yield break;
			}

			if (iModelUseKind == EModelUseKind.User2D) {
				m_Model.SetActive (true);
			}

		}

		// A model destroyed during the wait ends the load here; the role is still told so it can
		// continue.
		if (m_RoleController && m_Model == null) {
			CoroutineMgr.StartCoroutineEx(m_RoleController.UpdateBodyEnd ());
			yield break;
		}

		if(iModelUseKind == EModelUseKind.User3D && m_RoleController)
		{
			// A role with id 4 gets a direction marker tinted green.
			if(m_RoleController.roleId == 4)
			{
				this.ShowDirection = true;
				Effect_Direction.GetComponentInChildren<ParticleSystem>().startColor = new Color32(0, 255, 0, 255);
			}
			CreateMoveDust();
		}

		// A new load nulls Animator above, so this fetches the components of the fresh model; the
		// reuse branch keeps the old ones.
		if(!Animator)
		{
			if(m_Model)
			{
				Animator = m_Model.GetComponent<Animator>();
				m_MecanimController = m_Model.GetComponent<MecanimController>();
			}
		}

		// Motion can only be applied here because SetModelMotion needs the Animator found just
		// above.
		UpdateAnimatorValue ();
		CreateShadow (_ModelParas.m_Skeleton, iModelUseKind);

		if (renderer)
			renderer.enabled = true;

		// m_MecanimController comes from the model and must be present for player or general
		// roles. With a role, completion goes to the role's UpdateBodyEnd; without one, this
		// object's callback fires.
		if(m_RoleController)
		{
			if(m_RoleController.isPlayerControl)
			{
				m_MecanimController.m_Switch_RunSound = true;
			}
			else if(m_RoleController.m_IsGeneral)
			{
				m_MecanimController.m_Switch_ShowSound = true;
			}

			CoroutineMgr.StartCoroutineEx(m_RoleController.UpdateBodyEnd());
			yield return null;
		}
		else
		{
			CoroutineMgr.StartCoroutineEx(this.UpdateBodyEnd());
			yield return null;
		}
	}

	public IEnumerator UpdateBodyEnd ()
	{
		// With no model the callback is neither called nor cleared, so it waits for a later
		// successful load.
		if (!m_Model) {
			yield break;
		}

		if (m_ModelEndCallBack != null) {
			m_ModelEndCallBack();
			m_ModelEndCallBack = null;
		}
	}

	/// <summary>
	/// For User3D only: adds a camera anchor 1.6 units above the model root, uses the root as
	/// center, and scans all active descendants. The new anchor is among them, so m_BoneCamera
	/// finds it. If no spine bone exists, m_BoneBody keeps its earlier value.
	/// </summary>
	private void GetBone (EModelUseKind iKind)
	{
		if (iKind == EModelUseKind.User3D) {
			GameObject _Camera = new GameObject (Bone_Camera);
			_Camera.transform.parent = m_Model.transform;
			_Camera.transform.localPosition = new Vector3 (0f, 1.6f, 0f);

			Transform[] trans = m_Model.transform.GetComponentsInChildren<Transform> ();

			m_BoneCenter = m_Model.transform;

			for (int i = 0; i < trans.Length; i++) {
				if (Bone_Spine == trans [i].name) {
					m_BoneBody = trans [i];
				} else if (Bone_Camera == trans [i].name) {
					m_BoneCamera = trans [i];
				}
			}
		}
	}

	public void UpdateHUD ()
	{
		// The HUD is created once and then reused; Clear only hides it.
		if (m_HUDController) {
			return;
		}
		
		UIHUD _UIHUD = UIs.GetUI<UIHUD> ();
		
		if (_UIHUD != null) {
			// The new HUD starts hidden under the UIHUD root. If no UIHUD exists, m_HUDController
			// stays null and the next call tries again.
			GameObject _HUDObject = (GameObject)Instantiate (_UIHUD.hudObject);
			_HUDObject.transform.parent = _UIHUD.transform;
			_HUDObject.SetActive (false);
			
			m_HUDController = _HUDObject.GetComponent<HUDController> ();
		}
	}

	/// <summary>
	/// Creates one projector shadow per model. It is a child of the model, so it is destroyed with
	/// it and made again after the next load. It is shown only when the quality level is 6. Field
	/// of view depends on skeleton; other skeletons keep the prefab's value.
	/// </summary>
	private void CreateShadow (ESkeleton iSkeleton, EModelUseKind iModelUseKind)
	{
		if (iModelUseKind == EModelUseKind.User2D) {
			return;
		}

		if (!Effect_Shadow && CombineManager.Effect_Shadow) {
			Effect_Shadow = (GameObject)Instantiate (CombineManager.Effect_Shadow);
			Effect_Shadow.layer = 8;
			Effect_Shadow.name = "Shadow";
			Effect_Shadow.transform.parent = m_Model.transform;
			Effect_Shadow.transform.localPosition = new Vector3 (0f, 3f, 0f);
			Effect_Shadow.transform.localEulerAngles = new Vector3 (90f, 0f, 0f);
			Effect_Shadow.transform.localScale = new Vector3 (1f, 1f, 1f);
			Effect_Shadow.SetActive (QualitySettings.GetQualityLevel () == 6 ? true : false);

			Projector _Projector = Effect_Shadow.GetComponent<Projector> ();
			
			switch (iSkeleton) {
			case ESkeleton.Big:
				_Projector.fieldOfView = 60;
				break;
			case ESkeleton.Man:
				_Projector.fieldOfView = 50;
				break;
			case ESkeleton.Woman:
				_Projector.fieldOfView = 40;
				break;
			}
		}
	}

	private void CreateMoveDust ()
	{
		// Move dust is only added for roles owned by the player.
		if(!m_RoleController.ownerIsPlayer)
		{
			return;
		}
		if(!Effect_MoveDust && CombineManager.Effect_MoveDust)
		{
			Effect_MoveDust = (GameObject) Instantiate(CombineManager.Effect_MoveDust);
			Effect_MoveDust.name = "MoveDust";
			Effect_MoveDust.transform.parent = m_Model.transform;
			Effect_MoveDust.transform.localPosition = Vector3.zero;
			Effect_MoveDust.transform.localEulerAngles = Vector3.zero;
			Effect_MoveDust.transform.localScale = Vector3.one;
			Effect_MoveDust.SetActive(true);
		}
	}

	public void UpdateAnimatorValue ()
	{
		// Does nothing before the first UpdateBody, because SetModelMotion reads Appearance.
		if(Appearance != null)
		{
			SetModelMotion(m_IdleKind, MotionID);
		}
	}

	/// <summary>
	/// Called by name through Invoke in InterludeStart, so renaming it breaks the delayed call.
	/// </summary>
	private void JumpRoll ()
	{
		Animator.SetTrigger (Consts.MecanimT_JumpRoll);
	}

	public void InterludeStart (EInterlude iInterlude, Vector3 iPosition = new Vector3 ())
	{
		// Gravity is switched off before the Animator check; only the FlyIn end in
		// InterludeEndMethod turns it back on.
		m_RoleController.gravityActive = false;

		if(Animator == null || Animator.runtimeAnimatorController == null)
		{
			return;
		}

		ParticlePart _Part = new ParticlePart ();
		Vector3[] posF = new Vector3[2];

		switch (iInterlude) {
		case EInterlude.FlyIn:
			m_RoleController.FaceTo (m_RoleController.m_StartPosition, true);
			// The jump roll starts 0.85 s into the fly-in.
			Invoke ("JumpRoll", 0.85f);

			// 落地粒子
			_Part.flag = AttachEffect.LinkType.Position;

			// 落地大烟
			Effect.Play (10001, false, this, _Part, 1f, 1f, 1.7f, 0f);
			// 落地小烟
			_Part.flag = AttachEffect.LinkType.Position;

			Effect.Play (10004, false, this, _Part, 1f, 1f, 0f, 1.6f);

			//落地音效
			Audio.PlaySound (3028, transform, 1.4f);

			// A path mover is added for this interlude; the parameter array carries kind and
			// target back to InterludeEndByParms when the move ends.
			MPathMove _FlyInTweenController = gameObject.AddComponent<MPathMove> ();
			object[] _FlyInInterludeEndParms = {EInterlude.FlyIn, m_RoleController.m_StartPosition};

			_FlyInTweenController.Play(MPathMove.EMoveType.BezierCurve, transform.localPosition, m_RoleController.m_StartPosition, iPosition, 0, 1.7f, 0, _FlyInInterludeEndParms, InterludeEndByParms);
			break;
		case EInterlude.FlyOut:
			m_RoleController.FaceTo (iPosition, true);
			Animator.SetTrigger (Consts.MecanimT_JumpRoll);
			
			_Part.flag = 0;
			Effect.Play (10003, false, this, _Part, 1f, 1f, 0f, 0.05f);
			_Part.flag = AttachEffect.LinkType.Position;
			Effect.Play (10001, false, this, _Part, 1f, 1f, 1.4f, 0f);
			
			Audio.PlaySound (3031, transform, 0.04f);

			// Both points lie toward iPosition along x. Example: at x 10 with iPosition.x 0,
			// posF[0] is (8, y+7, z) and posF[1] is (3, y, z).
			posF [0] = new Vector3 (transform.position.x > iPosition.x ? transform.position.x - 2f : transform.position.x + 2f, transform.position.y + 7f, transform.position.z);
			posF [1] = new Vector3 (transform.position.x > iPosition.x ? transform.position.x - 7f : transform.position.x + 7f, transform.position.y, transform.position.z);

			MPathMove _FlyOutTweenController = gameObject.AddComponent<MPathMove> ();
			object[] _FlyOutInterludeEndParms = {EInterlude.FlyOut, iPosition};
			
			_FlyOutTweenController.Play(MPathMove.EMoveType.BezierCurve, transform.localPosition, posF[1], posF[0], 0.15f, 0.8f, 0.6f, _FlyOutInterludeEndParms, InterludeEndByParms);
			break;
		}
	}

	private void InterludeEnd (TweenEvent iEvent)
	{
		// Unboxing element 0 as byte requires EInterlude's underlying type to be byte, as in
		// InterludeEndByParms.
		EInterlude _Interlude = (EInterlude)(byte) ((object[]) iEvent.parms) [0];
		Vector3 _Position = (Vector3) ((object[]) iEvent.parms) [1];

		InterludeEndMethod (_Interlude, _Position);
	}

	private void InterludeEndByParms (object[] iParms)
	{
		EInterlude _Interlude = (EInterlude)(byte)iParms [0];
		Vector3 _Position = (Vector3)iParms [1];

		InterludeEndMethod (_Interlude, _Position);
	}

	/// <summary>
	/// Fly-in end restores gravity. Fly-out end plays a burst and sound, then after 0.2 s moves the
	/// role 2 units along x and 20 up over 0.6 s, taking z from the target.
	/// </summary>
	private void InterludeEndMethod (EInterlude iInterlude, Vector3 iPos)
	{
		ParticlePart _Part = new ParticlePart ();

		switch (iInterlude) {
		case EInterlude.FlyIn:
		
			m_RoleController.gravityActive = true;
			break;
		case EInterlude.FlyOut:
			_Part.flag = 0;
			Effect.Play (10003, false, this, _Part, 1f, 1f, 0f, 0.23f);
			Audio.PlaySound (3031, transform, 0.4f);
			
			HOTween.To (transform, 0.6f,
			            new TweenParms ()
			            .Prop ("position", new Vector3 (transform.position.x + 2f, transform.position.y + 20f, iPos.z))
			            .Ease (EaseType.Linear)
			            .Delay (0.2f)
			            );
			break;
		}
	}

	/// <summary>
	/// A positive Accelerate plays an animated attack and queues its effects. Otherwise only
	/// ActionStart particles and sounds play right away, with no animation. The extra sound at the
	/// end plays in both cases.
	/// </summary>
	public void Attack (RoleAttackParas iAttackParas, ESkillCameraEffect iCameraEffect = ESkillCameraEffect.None, ushort iSoundID = 0, float iSoundDelay = 0f)
	{
		if (iAttackParas.Accelerate > 0f) {
			if (Animator == null || Animator.runtimeAnimatorController == null) {
				return;
			}

			// Drops leftover spell, cast and hit entries from earlier attacks, but keeps hurt
			// entries.
			ClearEffect(true, true, true, false, false);

			if (iAttackParas.GetEffects != null) {
				for (int i = 0; i < iAttackParas.GetEffects.Length; i++) {
					// Player-controlled roles and generals queue Main timings; all other roles
					// queue Minor ones. ActionHit is queued for every role.
					if (m_RoleController.isPlayerControl || m_RoleController.m_IsGeneral) {
						if (iAttackParas.GetEffects [i].timing == ESkillEffectTiming.Spell_Main) {
							skillParticleEffects[iAttackParas.GetEffects[i].timing].Add (new SimpleSkillEffect (iAttackParas.GetEffects [i], true));
						}

						if (iAttackParas.GetEffects [i].timing == ESkillEffectTiming.ActionStart_Main) {
							// Inside this branch Accelerate is positive, so this flag is false and
							// the entry stays queued until ClearEffect removes it.
							skillParticleEffects[iAttackParas.GetEffects[i].timing].Add (new SimpleSkillEffect (iAttackParas.GetEffects [i], iAttackParas.Accelerate <= 0f));
						}
					} else {
						if (iAttackParas.GetEffects [i].timing == ESkillEffectTiming.Spell_Minor) {
							skillParticleEffects[iAttackParas.GetEffects[i].timing].Add (new SimpleSkillEffect (iAttackParas.GetEffects [i], true));
						}

						if (iAttackParas.GetEffects [i].timing == ESkillEffectTiming.ActionStart_Minor) {
							skillParticleEffects[iAttackParas.GetEffects[i].timing].Add (new SimpleSkillEffect (iAttackParas.GetEffects [i], iAttackParas.Accelerate <= 0f));
						}
					}


					if (iAttackParas.GetEffects [i].timing == ESkillEffectTiming.ActionHit) {
						skillParticleEffects [iAttackParas.GetEffects [i].timing].Add(new SimpleSkillEffect (iAttackParas.GetEffects [i], iAttackParas.Accelerate <= 0f));
					}
				}
			}

			if (iAttackParas.TotalTime > 0f) {
				// Front time arrives in milliseconds and total time in seconds. Example: 300 and
				// 1.2 give a 0.3 s SpellEnd countdown and a speed reset 1.2 s from now.
				m_AttackFrontEndTime = (float)iAttackParas.GetFrontTime / 1000f;
				m_AttackTotalEndTime = Time.time + iAttackParas.TotalTime;
			}

			// The whole clip plays at this rate, e.g. 1.5 is half again faster, until Update
			// restores 1.
			Animator.speed = iAttackParas.Accelerate;
			Animator.SetFloat (Consts.MecanimF_AttackFront, (float)iAttackParas.GetFrontID);
			Animator.SetFloat (Consts.MecanimF_AttackBehind, (float)iAttackParas.GetBehindID);
			Animator.SetTrigger (Consts.MecanimT_Attack);

			// Without a role there is no camera follow and queued effects are not played.
			if (!m_RoleController)
				return;

			if(Singleton<Stage>.Inst.state != EStageState.ChangeScene && m_RoleController.isPlayerControl)
			{
				// The camera follows the spine bone only for the player-controlled role, and not
				// during a scene change.
				if (iCameraEffect == ESkillCameraEffect.FollowAnimator || iCameraEffect == ESkillCameraEffect.FollowAnimatorHalf)
				{
					CameraController.Inst.ReplaceCameraTransform(m_BoneBody);
				}
			}

			if(m_RoleController.isPlayerControl || m_RoleController.m_IsGeneral)
			{
				// Effects receive the current playback speed so particles keep pace with the
				// sped-up clip.
				PlayEffect(ESkillEffectTiming.Spell_Main, Animator.speed);
				PlayEffect(ESkillEffectTiming.ActionStart_Main, Animator.speed);
			}
			else
			{
				PlayEffect(ESkillEffectTiming.Spell_Minor, Animator.speed);
				PlayEffect(ESkillEffectTiming.ActionStart_Minor, Animator.speed);
			}
		} else {
			if (iAttackParas.GetEffects != null) {
				for (int i = 0; i < iAttackParas.GetEffects.Length; i++) {
					if (iAttackParas.GetEffects [i].timing == ESkillEffectTiming.ActionStart_Main || iAttackParas.GetEffects [i].timing == ESkillEffectTiming.ActionStart_Minor) {
						if (iAttackParas.GetEffects [i].particleId != 0 && Singleton<Setting>.Inst.effectEnable) {
							Effect.Play (iAttackParas.GetEffects [i].particleId, false, this, iAttackParas.GetEffects [i].particlePart, 1f, 1f, 0f, 0f, null, m_RoleController ? m_RoleController.roleId : 0);
						}

						if (iAttackParas.GetEffects [i].soundId != 0) {
							Audio.PlaySound (iAttackParas.GetEffects [i].soundId, transform, 0f);
						}
					}
				}
			}
		}

		if (iSoundID > 0) {
			Audio.PlaySound (iSoundID, transform, iSoundDelay);
		}
	}

	public void Hit (SkillEffect[] iEffects, ESkillEffectTiming iEffectTiming, bool iShowMotion)
	{
		if(Animator == null || Animator.runtimeAnimatorController == null)
		{
			return;
		}

		// Only effects matching the given timing are queued, all as one-shot, so the PlayEffect
		// call below empties that queue.
		for (int i = 0; i < iEffects.Length; i++) {
			if (iEffects [i].timing == iEffectTiming) {
				skillParticleEffects[iEffects[i].timing].Add(new SimpleSkillEffect (iEffects [i], true));
			}
		}

		if (iShowMotion) {
			AnimatorStateInfo _CurrentState = Animator.GetCurrentAnimatorStateInfo (0);

			// No hit reaction while AttackStop is set. In IDLE a trigger left pending during a
			// transition is reset before setting it again. In HIT the state snaps to IDLE at once
			// so the reaction restarts.
			if (!Animator.GetBool (Consts.MecanimT_AttackStop)) {
				if (_CurrentState.IsName ("IDLE")) {
					if (Animator.IsInTransition(0))
					{
						Animator.ResetTrigger(Consts.MecanimT_Hit);
					}
					
					Animator.SetTrigger (Consts.MecanimT_Hit);
				} else if (_CurrentState.IsName ("HIT")) {
					Animator.CrossFade ("IDLE", 0f);
					Animator.SetTrigger (Consts.MecanimT_Hit);
				}
			}
		}
		
		PlayEffect(iEffectTiming, 1f);
	}

	public void StopAttack ()
	{
		// Stops the animation first, then clears the same queues Attack clears before a new
		// attack.
		Break ();

		ClearEffect(true, true, true, false, false);
	}

	public void Dead (EDeadKind iDeadKind, RoleController iAttacker, ushort iAttackID = 0)
	{
		if(Animator == null || Animator.runtimeAnimatorController == null)
		{
			return;
		}

		//暂时解决客户端播放螳螂刀投技不能停止的问题
		Animator.ResetTrigger(Consts.MecanimT_Attack);
		Animator.ResetTrigger(Consts.MecanimT_AttackStop);

		// With no attacker, or an attack id from 361 to 384, the death is always Normal.
		if(!iAttacker || (iAttackID >= 361 && iAttackID <= 384))
		{
			iDeadKind = EDeadKind.Normal;
		}

		float _Distance = 0f;

		// Roll distance depends on role type, and the first matching type wins: mob 10, captain 8,
		// general 6 and faces the attacker, player 6, others 0.
		switch (iDeadKind) {
		case EDeadKind.Normal:
			if (iAttacker) {
				m_RoleController.FaceTo (iAttacker.transform.localPosition, true);
			}

			Animator.SetBool (Consts.MecanimB_DeadNormal, true);
			break;
		case EDeadKind.Roll:
			if(m_RoleController.m_IsMob)
			{
				_Distance = 10f;
			}
			else if(m_RoleController.m_IsCaptain)
			{
				_Distance = 8f;
			}
			else if(m_RoleController.m_IsGeneral)
			{
				_Distance = 6f;
				m_RoleController.FaceTo (iAttacker.transform.localPosition, true);
			}
			else if(m_RoleController.isPlayerControl)
			{
				_Distance = 6f;
			}

			Vector3 _TargetPosition = Vector3.zero;

			if (!iAttacker && iAttackID >= 361 && iAttackID <= 384)
			{
				_TargetPosition = transform.position + transform.rotation * Vector3.back * _Distance;
			}
			else if(iAttackID == Singleton<ExploitsSetting>.Inst.WorldBossKnockoutSkillID)
			{
				_Distance = 10;
				
				Vector3 direction = m_RoleController.transform.position - iAttacker.transform.position;
				direction.Normalize();
				_TargetPosition = m_RoleController.transform.position + direction * _Distance;
			}else
			{
				// Otherwise the target is the distance ahead of the attacker along its own facing,
				// not measured from the victim.
				_TargetPosition = iAttacker.transform.position + iAttacker.transform.rotation * Vector3.forward * _Distance;
			}

			Animator.SetBool (Consts.MecanimB_DeadRoll, true);
			HOTween.To (transform, 1f, 
			            new TweenParms ()
			            .Prop ("position", _TargetPosition)
			            );
			break;
		}
		
		//新增死亡语音
		Audio.PlaySound(m_RoleController.gender == EGender.Woman ? Consts.m_Audio_WDead : Consts.m_Audio_MDead, transform, 0f);

		//新增死亡
		if (m_RoleController.isPlayerControl || m_RoleController.ownerIsPlayer) {
			Singleton<Stage>.Inst.CheckRoleDead(m_RoleController.isPlayerControl, 2f);
		}
	}

	/// <summary>
	/// Sets AttackStop and blends to IDLE over 0.1 s, unless the role is already idle.
	/// </summary>
	public void Break ()
	{
		if(Animator == null || Animator.runtimeAnimatorController == null)
		{
			return;
		}

		Animator.SetTrigger (Consts.MecanimT_AttackStop);

		if (Animator.GetCurrentAnimatorStateInfo (0).IsName ("IDLE")) {
			return;
		}

		Animator.CrossFade ("IDLE", 0.1f);
	}
	
	/// <summary>
	/// Each flag clears both Main and Minor lists of its group; ActionHit has a single list.
	/// iClearAll empties every slot and skips the other flags.
	/// </summary>
	public void ClearEffect (bool iClearSpell = false, bool iClearCast = false, bool iClearSkill = false, bool iClearHurt = false, bool iClearAll = false)
	{
		if (iClearAll) {
			skillParticleEffects.ClearAll();
			return;
		}

		if (iClearHurt) {
			skillParticleEffects [ESkillEffectTiming.Hurt_Main].Clear();
			skillParticleEffects [ESkillEffectTiming.Hurt_Minor].Clear ();
		}

		if (iClearSpell) {
			skillParticleEffects [ESkillEffectTiming.Spell_Main].Clear();
			skillParticleEffects [ESkillEffectTiming.Spell_Minor].Clear ();
		}

		if (iClearCast) {
			skillParticleEffects [ESkillEffectTiming.ActionStart_Main].Clear();
			skillParticleEffects [ESkillEffectTiming.ActionStart_Minor].Clear ();
		}

		if (iClearSkill) {
			skillParticleEffects [ESkillEffectTiming.ActionHit].Clear();
		}
	}

	private void PlayEffect (ESkillEffectTiming iTiming, float iSpeed = 1)
	{
		// Iterates backwards so RemoveAt on one-shot entries does not skip the next entry.
		for(int i=skillParticleEffects[iTiming].Count-1;i >= 0;i--)
		{
			SimpleSkillEffect _SkillEffect = skillParticleEffects[iTiming][i];
			float _AdvanceTime = 0f;
			float _DelayTime = 0f;

			if (_SkillEffect.particleId != 0 && Singleton<Setting>.Inst.effectEnable)
			{
				// Spell effects start advanced by the remaining front time and ActionStart effects
				// are delayed by it, so both line up with the point where SpellEnd fires. Other
				// timings use zero.
				switch(iTiming)
				{
				case ESkillEffectTiming.Spell_Main:
				case ESkillEffectTiming.Spell_Minor:
					_AdvanceTime = m_AttackFrontEndTime;
					break;
				case ESkillEffectTiming.ActionStart_Main:
				case ESkillEffectTiming.ActionStart_Minor:
					_DelayTime = m_AttackFrontEndTime;
					break;
				}

				uint mmRoleId = m_RoleController ? m_RoleController.roleId : 0;
				// A non-positive speed falls back to 1.
				Effect.Play(_SkillEffect.particleId, false, this, _SkillEffect.particlePart, 1f, iSpeed > 0f ? iSpeed : 1f ,_AdvanceTime, _DelayTime, null, mmRoleId);
			}

			// Sounds play even when particle effects are turned off in settings.
			if(_SkillEffect.soundId != 0)
			{
				Audio.PlaySound(_SkillEffect.soundId, transform, 0f);
			}

			if(_SkillEffect.playOnce)
			{
				skillParticleEffects[iTiming].RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Write-only; SetModelMotion uses it to pass the weapon kind to the Animator.
	/// </summary>
	private float Weapon {
		set {
			if(Animator == null || Animator.runtimeAnimatorController == null)
			{
				return;
			}

			Animator.SetFloat (Consts.MecanimF_WeaponKind, value);
		}
	}

	public float Speed {
		set {
			if(Animator == null || Animator.runtimeAnimatorController == null)
			{
				return;
			}

			// Every write snaps the Animator's object back to its parent's origin and rotation,
			// undoing root motion drift.
			Animator.transform.localPosition = Vector3.zero;
			Animator.transform.localRotation = Quaternion.identity;

			Animator.SetFloat (Consts.MecanimF_Speed, value);

			if (Effect_MoveDust && Effect_MoveDust.activeInHierarchy) {
				// Dust emits 15 while moving and 0 at standstill, and only while it is active in
				// the hierarchy.
				Effect_MoveDust.GetComponentInChildren<ParticleSystem> ().emissionRate = value == 0f ? 0f : 15f;
			}
		}
	}

	public bool ShowDirection {
		set {
			// The marker is created on first use under the current model, so a model must already
			// be loaded.
			if(Effect_Direction == null)
			{
				Effect_Direction = (GameObject) Instantiate(CombineManager.Effect_Direction);
				Effect_Direction.name = "Direction";
				Effect_Direction.transform.parent = m_Model.transform;
				Effect_Direction.transform.localPosition = new Vector3(0f, 0.1f, 0f);
				Effect_Direction.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				Effect_Direction.transform.localScale = new Vector3(1f, 1f, 1f);
			}
			
			Effect_Direction.SetActive (value);
		}
	}
	
	public bool ShowShadow {
		set {
			// Does nothing when no shadow exists, e.g. for User2D models.
			if (!Effect_Shadow) {
				return;
			}
			
			Effect_Shadow.SetActive (value);
		}
	}

	public void SetModelMotion (EModelMotionKind iMotionKind, float iFloat = 1f, bool iBoolean = false)
	{
		if (Animator == null || Animator.runtimeAnimatorController == null) {
			return;
		}
		
		// Rebind resets the Animator to its defaults, so pending triggers and parameters are lost
		// before the new motion is applied. Appearance must be set, since its weapon is read next.
		Animator.Rebind ();

		Weapon = (byte)Appearance.weapon;

		switch (iMotionKind) {
		case EModelMotionKind.Idle:
			Animator.SetFloat (Consts.MecanimF_IdleKind, iFloat);
			break;
		case EModelMotionKind.Show:
			// Show also starts a 3 s countdown, so Update fires SpellEnd 3 s later.
			m_AttackFrontEndTime = 3f;
			Animator.SetFloat (Consts.MecanimF_AttackBehind, iFloat);
			Animator.SetTrigger (Consts.MecanimT_Show);
			break;
		case EModelMotionKind.Pose:
			Animator.SetFloat (Consts.MecanimF_PoseIndex, iFloat);
			break;
		case EModelMotionKind.Attack:
			Animator.SetFloat (Consts.MecanimF_AttackBehind, iFloat);
			Animator.SetTrigger (Consts.MecanimT_Attack);
			break;
		case EModelMotionKind.Indiana:
			Animator.SetFloat(Consts.MecanimF_IndianaID, iFloat);
			Animator.SetTrigger (Consts.MecanimT_Indiana);
			break;
		case EModelMotionKind.RookieGuide:
			Animator.SetFloat (Consts.MecanimF_RookieID, iFloat);
			Animator.SetTrigger(Consts.MecanimT_Rookie);
			break;
		case EModelMotionKind.Walk:
			Animator.SetTrigger(Consts.MecanimT_Walk);
			break;
		case EModelMotionKind.Run:
			// Run only sets Speed; Update then derives the Run flag from it.
			Animator.SetFloat(Consts.MecanimF_Speed, iFloat);
			break;
		
		}
	}
}
