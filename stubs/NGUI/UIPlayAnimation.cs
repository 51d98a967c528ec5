// Stand-in for NGUI's UIPlayAnimation: the animation a click would play; nothing is played.
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
}
