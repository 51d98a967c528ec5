/*
 * Moves the object every frame by its speed vector times frame time, in its own local axes, so
 * speeds are in units per second.
 */
using UnityEngine;

public class MoveThis : MonoBehaviour {

	public float translationSpeedX = 0;
	public float translationSpeedZ = 0;
	public float translationSpeedY = 1;
	// Update is called once per frame
	void Update () 
	{
		transform.Translate(new Vector3(translationSpeedX,translationSpeedY,translationSpeedZ) * Time.deltaTime); 
	}
}
