/*
 * Drives one scene camera in LateUpdate, after other scripts have moved their objects. Each frame
 * it first removes the previous frame's shake offset, then places the camera in one of three ways.
 * While the WanPath position tween runs, the tweens move it. With a circle target, it orbits that
 * target. Otherwise it sits on the orbit pose built from lookTarget, angle, rotation, distance and
 * offset. A fresh shake offset is added last, so shake never builds up in the stored pose. InitSet
 * clears every mode and target back to the Null status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene camera. It looks at lookTarget from m_Angle above and m_Rotation around, at
/// m_Distance, with m_View as field of view. CameraWanPath moves it there along the two
/// WanPath tweens; otherwise it follows the target every frame, smoothly while lerpMove is set.
/// </summary>
public class CameraController : MonoBehaviour
{
	public static readonly Vector3 LookOffset_ZoomOut = new Vector3(0f, 1f, 0f);
	public static readonly Vector3 LookOffset_ZoomIn = new Vector3(0f, 1.5f, 0f);

	private const float LERP_SPEED = 5f;

	private static CameraController s_Inst;

	public Camera m_Camera;
	public Camera m_UIRoleCamera;
	public GameObject m_WanPathObj;
	public TweenPosition m_WanPathTweenPos;
	public TweenRotation m_WanPathTweenRot;

	public bool m_IsLoginToLobby = false;
	public bool m_IsCameraWanPathCalculate = false;
	public bool lerpMove = false;
	public Transform lookTarget;

	/// <summary>
	/// The circling move around a defeated general: circleLerpTime to reach the circle,
	/// circleRotateTime for one turn, then circleEndWaitTime of waiting (all in real time).
	/// </summary>
	public float circleLerpTime = 0.5f;
	public float circleRotateTime = 2f;
	public float circleEndWaitTime = 0f;

	private ECameraStatus m_Status = ECameraStatus.Null;
	private float m_Rotation;
	private float m_Angle;
	private float m_Distance;
	private float m_View;
	private Vector3 m_LookOffset = Vector3.zero;

	private float m_ShakeEndTime;
	private Vector3 m_ShakeAmount;
	private Vector3 m_ShakeOffset;

	private Transform m_CircleTarget;
	private float m_CircleHeight;
	private float m_CircleStartTime;

	public static CameraController Inst
	{
		get
		{
			// Created on first use as a persistent object with a Camera. AddComponent runs Awake,
			// which sets s_Inst and builds the tweens.
			if (s_Inst == null)
			{
				GameObject obj = new GameObject("CameraController");
				DontDestroyOnLoad(obj);
				obj.AddComponent<Camera>();
				s_Inst = obj.AddComponent<CameraController>();
			}
			return s_Inst;
		}
	}

	public ECameraStatus status
	{
		get { return m_Status; }
	}

	void Awake()
	{
		// A later controller's Awake replaces the static instance. The tweens start disabled, so
		// they do nothing until PlayWanPathAnimation plays them.
		s_Inst = this;
		m_Camera = GetComponent<Camera>();
		m_WanPathTweenPos = gameObject.AddComponent<TweenPosition>();
		m_WanPathTweenPos.enabled = false;
		m_WanPathTweenRot = gameObject.AddComponent<TweenRotation>();
		m_WanPathTweenRot.enabled = false;
	}

	void LateUpdate()
	{
		// Undoing last frame's shake first means the lerps and poses below start from the unshaken
		// position.
		transform.position -= m_ShakeOffset;
		m_ShakeOffset = Vector3.zero;
		// The flag clears by itself once the position tween is no longer enabled, which hands the
		// camera back to following.
		if (m_IsCameraWanPathCalculate && !m_WanPathTweenPos.enabled)
		{
			m_IsCameraWanPathCalculate = false;
		}

		// The WanPath tweens move the camera themselves.
		if (!m_IsCameraWanPathCalculate)
		{
			if (m_CircleTarget != null)
			{
				UpdateCircle();
			}
			else if (lookTarget != null)
			{
				Vector3 position;
				Quaternion rotation;
				GetCameraPose(out position, out rotation);
				if (lerpMove)
				{
					// Frame-rate scaled smoothing: at 60 fps t = 5/60 ≈ 0.083, so each frame
					// closes about 8% of the remaining gap. Below 5 fps t clamps to 1 and the
					// camera snaps.
					float t = Mathf.Clamp01(Time.deltaTime * LERP_SPEED);
					position = Vector3.Lerp(transform.position, position, t);
					rotation = Quaternion.Lerp(transform.rotation, rotation, t);
				}
				transform.position = position;
				transform.rotation = rotation;
				m_Camera.fieldOfView = m_View;
			}
		}
		UpdateShake();
	}

	public void InitSet()
	{
		EndCameraWanPathCalculate();
		StopRandomShake();
		StopCircleMoving();
		if (m_WanPathObj != null)
		{
			Destroy(m_WanPathObj);
			m_WanPathObj = null;
		}
		lookTarget = null;
		lerpMove = false;
		m_LookOffset = Vector3.zero;
		m_Status = ECameraStatus.Null;
	}

	public void ShowCamera(bool iShow, float iNear = 0.01f, float iFar = 1000f)
	{
		// The defaults are applied on every call, so a call without clip arguments also resets
		// near to 0.01 and far to 1000.
		m_Camera.enabled = iShow;
		m_Camera.nearClipPlane = iNear;
		m_Camera.farClipPlane = iFar;
	}

	public void SetCamera(float iAngle, float iRotation, float iDistance, float iView, Vector3 iLookOffset)
	{
		// Only stores the pose; the camera moves on the next LateUpdate or CameraPositionUpdate.
		m_Angle = iAngle;
		m_Rotation = iRotation;
		m_Distance = iDistance;
		m_View = iView;
		m_LookOffset = iLookOffset;
	}

	/// <summary>
	/// Looks at iTarget with the given pose: with iMove the WanPath tweens take the camera there
	/// in iTime seconds, else it is put there at once.
	/// </summary>
	public void CameraWanPath(ECameraStatus iStatus, Transform iTarget, float iRotation, float iAngle, float iDistance, float iView, bool iMove, float iTime)
	{
		m_Status = iStatus;
		lookTarget = iTarget;
		m_Rotation = iRotation;
		m_Angle = iAngle;
		m_Distance = iDistance;
		m_View = iView;
		// The offset is reset so one set earlier by SetCamera doesn't carry into this status.
		m_LookOffset = Vector3.zero;
		if (!iMove)
		{
			// Without a move, the tweens stop and CameraPositionUpdate puts the camera on the pose
			// at once.
			EndCameraWanPathCalculate();
			return;
		}

		Vector3 position;
		Quaternion rotation;
		GetCameraPose(out position, out rotation);
		m_WanPathTweenPos.from = transform.localPosition;
		// Tween positions are local, so the world pose is converted into the parent's space when
		// there is a parent.
		m_WanPathTweenPos.to = transform.parent != null ? transform.parent.InverseTransformPoint(position) : position;
		m_WanPathTweenPos.duration = iTime;
		m_WanPathTweenRot.from = transform.localEulerAngles;
		m_WanPathTweenRot.to = rotation.eulerAngles;
		m_WanPathTweenRot.duration = iTime;
		m_Camera.fieldOfView = m_View;
		// Keeps LateUpdate's following and circling off the camera while the tweens run.
		m_IsCameraWanPathCalculate = true;
		PlayWanPathAnimation();
	}

	public void PlayWanPathAnimation()
	{
		// Resetting before PlayForward restarts each tween from its from value, even if it has
		// played before.
		m_WanPathTweenPos.ResetToBeginning();
		m_WanPathTweenPos.PlayForward();
		m_WanPathTweenRot.ResetToBeginning();
		m_WanPathTweenRot.PlayForward();
	}

	public void EndCameraWanPathCalculate()
	{
		m_WanPathTweenPos.enabled = false;
		m_WanPathTweenRot.enabled = false;
		m_IsCameraWanPathCalculate = false;
		CameraPositionUpdate();
	}

	/// <summary>
	/// The lobby's resting point: where the camera looks now, facing its way.
	/// </summary>
	public void InitSetWanPath()
	{
		m_WanPathObj = new GameObject("WanPathObj");
		DontDestroyOnLoad(m_WanPathObj);
		// Without a look target, the resting point is m_Distance straight ahead of the camera.
		m_WanPathObj.transform.position = lookTarget != null ? lookTarget.position : transform.position + transform.forward * m_Distance;
		m_WanPathObj.transform.localRotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		// Passing the camera's own yaw keeps its heading: it is put 10 units back from the point,
		// 4 degrees above, with a field of view of 21, immediately since iMove is false.
		CameraWanPath(ECameraStatus.CameraWanPath, m_WanPathObj.transform, m_WanPathObj.transform.localRotation.eulerAngles.y, 4f, 10f, 21f, false, 1f);
	}

	public void ReplaceCameraTransform(Transform iTarget)
	{
		lookTarget = iTarget;
		CameraPositionUpdate();
	}

	public void CameraPositionUpdate()
	{
		// With no target there is no pose to compute, and the camera stays where it is.
		if (lookTarget == null)
		{
			return;
		}
		Vector3 position;
		Quaternion rotation;
		GetCameraPose(out position, out rotation);
		transform.position = position;
		transform.rotation = rotation;
		// The offset is dropped without being subtracted, because the position was just
		// overwritten; otherwise the next LateUpdate would subtract it from the new pose.
		m_ShakeOffset = Vector3.zero;
		m_Camera.fieldOfView = m_View;
	}

	public void RandomShakeCamera(float iDuration, Vector3 iAmount)
	{
		// Shake ends by scaled game time, while the circling and SetOnlySee use real time.
		m_ShakeEndTime = Time.time + iDuration;
		m_ShakeAmount = iAmount;
	}

	public void StopRandomShake()
	{
		m_ShakeEndTime = 0f;
		// Takes the current offset out now, so the camera doesn't stay displaced until the next
		// LateUpdate.
		transform.position -= m_ShakeOffset;
		m_ShakeOffset = Vector3.zero;
	}

	public void StartCircleMoving(Transform iTarget, float iHeight)
	{
		m_CircleTarget = iTarget;
		m_CircleHeight = iHeight;
		// Real time, so the orbit keeps moving while timeScale is 0.
		m_CircleStartTime = Time.realtimeSinceStartup;
	}

	public void StopCircleMoving()
	{
		// Clearing the target hands the camera back to lookTarget following on the next
		// LateUpdate.
		m_CircleTarget = null;
	}

	/// <summary>
	/// For iTime seconds of real time the camera shows only the given objects and effects,
	/// moved to the only-show layer; then their layers come back.
	/// </summary>
	public IEnumerator SetOnlySee(GameObject[] iObjects, float iTime, AttachedEffects iEffects)
	{
		List<KeyValuePair<GameObject, int>> layers = new List<KeyValuePair<GameObject, int>>();
		for (int i = 0; i < iObjects.Length; i++)
		{
			if (iObjects[i] != null)
			{
				// Each object's own layer is recorded so it can be restored; null entries are
				// skipped.
				layers.Add(new KeyValuePair<GameObject, int>(iObjects[i], iObjects[i].layer));
				iObjects[i].layer = Consts.Unity_Layer_OnlyShow;
			}
		}
		int effectLayer = 0;
		if (iEffects != null)
		{
			effectLayer = iEffects.targetLayer;
			iEffects.targetLayer = Consts.Unity_Layer_OnlyShow;
		}
		int cullingMask = m_Camera.cullingMask;
		// Only the only-show layer's bit is set, so everything else disappears from this camera.
		m_Camera.cullingMask = 1 << Consts.Unity_Layer_OnlyShow;

		// Real time, so the view ends even while the game is paused by timeScale.
		float endTime = Time.realtimeSinceStartup + iTime;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}

		m_Camera.cullingMask = cullingMask;
		for (int i = 0; i < layers.Count; i++)
		{
			// An object destroyed meanwhile compares equal to null under Unity's check and is
			// skipped.
			if (layers[i].Key != null)
			{
				layers[i].Key.layer = layers[i].Value;
			}
		}
		if (iEffects != null)
		{
			iEffects.targetLayer = effectLayer;
		}
	}

	private void GetCameraPose(out Vector3 oPosition, out Quaternion oRotation)
	{
		// Needs a non-null lookTarget; callers check this first.
		Vector3 look = lookTarget.position + m_LookOffset;
		oRotation = Quaternion.Euler(m_Angle, m_Rotation, 0f);
		// Euler(angle, rotation, 0) pitches by m_Angle and yaws by m_Rotation, and the camera sits
		// m_Distance behind the look point along that facing. Example: angle 0, rotation 0,
		// distance 10 puts it 10 units toward -z, facing +z.
		oPosition = look - oRotation * Vector3.forward * m_Distance;
	}

	/// <summary>
	/// The camera closes in on the circle during circleLerpTime, then turns once around the
	/// target during circleRotateTime.
	/// </summary>
	private void UpdateCircle()
	{
		float elapsed = Time.realtimeSinceStartup - m_CircleStartTime;
		// turn goes from 0 to 1 over circleRotateTime after the approach. With the defaults of 0.5
		// and 2, at 1.5 s elapsed turn = 0.5, half a circle, and before 0.5 s it clamps to 0. A
		// rotate time of zero gives 1, a full 360 degrees.
		float turn = circleRotateTime > 0f ? Mathf.Clamp01((elapsed - circleLerpTime) / circleRotateTime) : 1f;
		Vector3 center = m_CircleTarget.position + Vector3.up * m_CircleHeight;
		Quaternion rotation = Quaternion.Euler(m_Angle, m_Rotation + turn * 360f, 0f);
		Vector3 position = center - rotation * Vector3.forward * m_Distance;
		if (elapsed < circleLerpTime)
		{
			float t = elapsed / circleLerpTime;
			// Each frame lerps from the current transform, not from the start, so the approach
			// closes faster than linearly.
			position = Vector3.Lerp(transform.position, position, t);
			rotation = Quaternion.Lerp(transform.rotation, rotation, t);
		}
		transform.position = position;
		transform.rotation = rotation;
	}

	private void UpdateShake()
	{
		// Zeroing the end time after expiry keeps an old shake from restarting.
		if (Time.time >= m_ShakeEndTime)
		{
			m_ShakeEndTime = 0f;
			return;
		}
		// Each axis is uniform within ±amount, so a zero component leaves that axis still.
		m_ShakeOffset = new Vector3(
			Random.Range(-m_ShakeAmount.x, m_ShakeAmount.x),
			Random.Range(-m_ShakeAmount.y, m_ShakeAmount.y),
			Random.Range(-m_ShakeAmount.z, m_ShakeAmount.z));
		transform.position += m_ShakeOffset;
	}
}
