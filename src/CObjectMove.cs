using UnityEngine;

/// <summary>
/// Marks a character that can be moved; taking it off stops the character moving.
/// </summary>
public class CObjectMove : MonoBehaviour
{
}
