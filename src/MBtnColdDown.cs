using UnityEngine;

/// <summary>
/// Marks a button that Extension.InitColdDown gave a cool-down.
/// </summary>
public class MBtnColdDown : MonoBehaviour
{
}
