// Stands in for uSequencer (WellFired): the base of a timeline event. Its sequencer fires it at
// FireTime, hands it the time since then while it lasts, and ends, stops, pauses or resumes it.
using UnityEngine;

namespace WellFired
{
	public abstract class USEventBase : MonoBehaviour
	{
		public float FireTime;

		// A negative duration is a one-shot event.
		public float Duration = -1f;

		public GameObject AffectedObject;

		// Clips this event still waits for.
		protected int m_LoadingCount;

		public USSequencer Sequence
		{
			get
			{
				for (Transform _Node = transform; _Node != null; _Node = _Node.parent)
				{
					USSequencer _Sequence = _Node.GetComponent<USSequencer>();
					if (_Sequence != null)
					{
						return _Sequence;
					}
				}
				return null;
			}
		}

		public abstract void FireEvent();

		public abstract void ProcessEvent(float runningTime);

		public virtual void EndEvent()
		{
		}

		public virtual void StopEvent()
		{
		}

		public virtual void UndoEvent()
		{
		}

		public virtual void PauseEvent()
		{
		}

		public virtual void ResumeEvent()
		{
		}
	}
}
