/*
 * Deactivates the game object it is attached to and then destroys it.
 */
using UnityEngine;

public class UILogoShow : MonoBehaviour {
	
	public void DestorySelf()
	{
		gameObject.SetActive (false);
		Destroy(gameObject);
	}
}
