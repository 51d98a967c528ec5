using UnityEngine;

/// <summary>
/// Marks a character that can act (use skills); taking it off stops its actions.
/// </summary>
public class CObjectAction : MonoBehaviour
{
}
