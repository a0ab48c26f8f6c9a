/*
 * Starts and stops the emission of the particle system on this object. SetToTargetEmission plays
 * it; StopEmission stops it, at once or after a delay, and lets the particles already out live out.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleEmissionController : MonoBehaviour
{
    private ParticleSystem ParticleSystem => GetComponent<ParticleSystem>();

    public void SetToTargetEmission()
    {
        StopAllCoroutines();
        ParticleSystem.Play();
    }

    public void StopEmission()
    {
        StopAllCoroutines();
        ParticleSystem.Stop();
    }

    public void StopEmission(float duration)
    {
        StopAllCoroutines();
        StartCoroutine(StopEmissionAfter(duration));
    }

    IEnumerator StopEmissionAfter(float duration)
    {
        yield return new WaitForSeconds(duration);
        ParticleSystem.Stop();
    }
}
