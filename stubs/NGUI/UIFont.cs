// Stand-in for NGUI's UIFont (a bitmap font); nothing is drawn.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
