/*
 * When destroyed during play, passes its effect record to Effect.RestoreData if isTrigger is set
 * and Effect.ObjExsist is true.
 */
using UnityEngine;

public class EffectReferenceHelper : MonoBehaviour
{
    public Effect.EffectData data;
    public bool isTrigger = true;

    private void OnDestroy()
    {
        if (isTrigger && Application.isPlaying && Effect.ObjExsist)
        {
            Effect.RestoreData(data);
        }
    }
}
