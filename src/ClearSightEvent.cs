using UnityEngine;

/// <summary>
/// What an object between the camera and the player does while it is in the way. ClearSight
/// calls Init once with the object's renderers and BeTrigger on every frame it blocks the view.
/// </summary>
public abstract class ClearSightEvent : MonoBehaviour
{
	public abstract void Init(Renderer[] renderers);

	public abstract void BeTrigger();
}
