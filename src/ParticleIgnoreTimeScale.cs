/*
 * Advances the ParticleSystem and its children by real elapsed time each frame without restarting
 * it, so it keeps playing regardless of Time.timeScale. OnEnable resets the reference time so time
 * spent disabled is not added.
 */
using UnityEngine;

public class ParticleIgnoreTimeScale : MonoBehaviourEx
{
    private float lastTime;
    private ParticleSystem particle;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        float delta = Time.realtimeSinceStartup - lastTime;

        if (particle)
        {
            particle.Simulate(delta, true, false);
        }

        lastTime = Time.realtimeSinceStartup;
    }
}
