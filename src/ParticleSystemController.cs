/*
 * Plays or stops every particle system in the systems array together, so one SetActive call drives
 * a group of emitters.
 */
using UnityEngine;

public class ParticleSystemController : MonoBehaviour
{
    public ParticleSystem[] systems;

    public void SetActive(bool active)
    {
        foreach (ParticleSystem system in systems)
        {
            if (active)
            {
                system.Play();
            }
            else
            {
                system.Stop();
            }
        }
    }
}
