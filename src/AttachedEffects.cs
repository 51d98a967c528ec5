/*
 * Keeps a list of effect records bound to this object and links each record back through its owner
 * field. Attach adds a record that is not yet attached and marks it attached. When targetLayer
 * equals the show-only layer, Attach also moves that effect's direct child transforms onto that
 * layer. Deattach undoes the link only for records this component owns. Destroying the component
 * marks every listed record dead and detaches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttachedEffects : MonoBehaviour
{
	public int targetLayer;
	public List<Effect.EffectData> attaches = new List<Effect.EffectData>();

    void OnDestroy( )
    {
        DeattachAll();
    }

    public void DeattachAll()
    {
        int size = attaches.Count;
        // Walks backwards because Deattach removes the entry from the list, and a forward walk
        // would skip the element after each removal.
        for(int i = size - 1; i >= 0; i--)
        {
            attaches[i].IsDead = true;
            Deattach(attaches[i]);
        }
    }
	
	public void Attach(Effect.EffectData effect)
	{
		if ( !effect.IsAttached )
		{
			attaches.Add(effect);
			effect.owner = this;
			effect.IsAttached = true;
			if ( targetLayer == Consts.Unity_Layer_OnlyShow )
			{
                // Only direct children move to that layer. The effect root and deeper descendants
                // keep their layers.
                foreach ( Transform obj in effect.transform )
				{
                    obj.gameObject.layer = Consts.Unity_Layer_OnlyShow;
				}
			}
		}
	}
	
	public void Deattach(Effect.EffectData effect)
	{	
		if ( effect.owner==this )
		{
            attaches.Remove(effect);
			effect.IsAttached = false;
			effect.owner = null;
		}

	}
}
