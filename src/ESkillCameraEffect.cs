/// <summary>
/// Byte values: None zero, FollowAnimator one, FollowAnimatorHalf two.
/// </summary>
public enum ESkillCameraEffect : byte
{
	None,
	FollowAnimator,
	FollowAnimatorHalf
}
