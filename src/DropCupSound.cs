/*
 * Plays sound 20024 through Audio whenever one of this object's particles collides with another
 * object.
 */
using UnityEngine;

public class DropCupSound : MonoBehaviour {

	void OnParticleCollision(GameObject other)
	{
        Audio.PlaySound( 20024 );
	}
}
