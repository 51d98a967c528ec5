// Stands in for ArcReactor (lightning and ray arcs): an arc draws nothing; its controller keeps
// the two objects it was told to join.
using UnityEngine;

public class ArcReactor_Arc : MonoBehaviour
{
}

public class ArcReactor_Controller : MonoBehaviour
{
	public GameObject m_Start;
	public GameObject m_End;

	public void Play(GameObject iStart, GameObject iEnd)
	{
		m_Start = iStart;
		m_End = iEnd;
	}
}
