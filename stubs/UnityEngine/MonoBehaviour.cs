// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of the game's scripts, with
// coroutines and Invoke timers run by the EngineLoop.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// StopAllCoroutines and StopCoroutine(string), which Unity's MonoBehaviour has, are absent
	/// here.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return EngineLoop.StartCoroutine(this, EngineLoop.CallMessage(this, methodName, null) as IEnumerator);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopCoroutines(this, c => c.m_Routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutines(this, c => c == routine);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}
	}
}
