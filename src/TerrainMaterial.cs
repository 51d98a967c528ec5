/*
 * Declares a component with no members of its own beyond MonoBehaviourEx.
 */
using UnityEngine;

public class TerrainMaterial : MonoBehaviourEx {

}
