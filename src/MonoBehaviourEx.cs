/*
 * Base MonoBehaviour that caches its GameObject and Transform after the first lookup and offers
 * shortcut getters for common transform values.
 */
using UnityEngine;

public class MonoBehaviourEx : MonoBehaviour
{
    GameObject cachedGameObject;
    /// <summary>
    /// Hides rather than overrides the inherited member, so the cache is used only through a
    /// MonoBehaviourEx-typed reference.
    /// </summary>
    public new GameObject gameObject
    {
        get
        {
            if (cachedGameObject == null)
                cachedGameObject = base.gameObject;
            return cachedGameObject;
        }
    }

    Transform cachedTransform;
    public new Transform transform
    {
        get
        {
            if (cachedTransform == null)
                cachedTransform = base.transform;
            return cachedTransform;
        }
    }

    public Vector3 localPosition { get { return transform.localPosition; } }

    public Vector3 position { get { return transform.position; } }

    public Vector3 localScale { get { return transform.localScale; } }

    public Vector3 lossyScale { get { return transform.lossyScale; } }

    public Quaternion localRotation { get { return transform.localRotation; } }

    public Quaternion rotation { get { return transform.rotation; } }

    /// <summary>
    /// Euler angles of the world rotation, in degrees.
    /// </summary>
    public Vector3 angle { get { return transform.rotation.eulerAngles; } }
}
