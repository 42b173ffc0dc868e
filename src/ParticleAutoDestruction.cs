/*
 * Each frame it checks the ParticleSystems found once at Start on this object and its children,
 * and it deactivates the object, rather than destroying it, when all of them are stopped.
 */
using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour
{
    private ParticleSystem[] particleSystems;

    void Start()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        bool stop = true;
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            if (!particleSystem.isStopped)
                stop = false;
        }
        if (stop)
            gameObject.SetActive(false);
    }
}
