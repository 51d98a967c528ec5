// Stand-in for NGUI's UIPlaySound: keeps the sound settings of a click; no sound is played.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;
}
