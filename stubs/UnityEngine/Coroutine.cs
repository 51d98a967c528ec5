// Stand-in for the Unity engine (UnityEngine): what a coroutine can yield (YieldInstruction,
// WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, Coroutine) and the asynchronous
// operations, which complete on the frame after they start.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal bool m_Done;

		internal Coroutine()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal readonly int m_StartFrame = Time.frameCount;
		internal System.Action m_OnComplete;
		bool m_IsDone;

		internal AsyncOperation()
		{
			EngineLoop.s_Operations.Add(this);
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public float progress
		{
			// Reports only 0 before completion and 1 after it in this stub, unlike Unity, which
			// reports fractional progress while an operation loads.
			get { return m_IsDone ? 1f : 0f; }
		}

		internal void Complete()
		{
			if (m_OnComplete != null)
				m_OnComplete();
			m_IsDone = true;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset
		{
			get { return m_Asset; }
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset
		{
			get { return m_Asset; }
		}
	}
}
