/*
 * Mutable holder for camera distance, look target, rotation, angle and view values.
 */
using UnityEngine;

public class WanPathCalculateData
{
	//计算摄像机位置的
	public float m_CameraCurrentDistance;
	public Transform m_LookTarget;
	public float m_CameraRotation;
	public float m_CameraAngle;
	public float m_CameraView;

	public WanPathCalculateData()
	{
	}
}
