/*
 * Relays four parameterless events to public delegate fields; each private handler calls its
 * delegate only when one is assigned, so an unsubscribed event does nothing.
 */
using UnityEngine;

public class AnimationEventListener : MonoBehaviourEx
{
	public delegate void EventDelegate();

	public EventDelegate onAttackStart;
	public EventDelegate onAttackHit;
	public EventDelegate onAttackEnd;
	public EventDelegate onStep;

	void OnAttackStart()
	{
		if(onAttackStart != null)
		{
			onAttackStart();
		}
	}

	void OnAttackHit()
	{
		if(onAttackHit != null)
		{
			onAttackHit();
		}
	}

	void OnAttackEnd()
	{
		if(onAttackEnd != null)
		{
			onAttackEnd();
		}
	}

	void OnStep()
	{
		if(onStep != null)
		{
			onStep();
		}
	}
}
