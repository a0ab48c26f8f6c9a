/*
 * Keeps spawning a random effect from Effects at this object's position, waiting a random
 * MinSpawnTime to MaxSpawnTime seconds before each spawn. Each spawn schedules the next while
 * _Active holds. Unless WorldSpace is set, the effect is parented here so it moves with this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSpawnRandomizer : MonoBehaviour
{
    public List<EffectFactory.Effect> Effects;

    public float MinSpawnTime = 1f;

    public float MaxSpawnTime = 1.5f;

    public bool WorldSpace;

    private bool _Active = true;

    public void SetActive(bool active)
    {
        _Active = active;
        StopAllCoroutines();

        if (_Active)
        {
            StartCoroutine(SpawnRandomly());
        }
    }

    private void Start()
    {
        SetActive(true);
    }

    private IEnumerator SpawnRandomly()
    {
        yield return new WaitForSeconds(Random.Range(MinSpawnTime, MaxSpawnTime));
        if (_Active)
        {
            GameObject go = Effects.PickRandom().Spawn(transform.position);
            if (!WorldSpace)
            {
                go.transform.SetParent(transform);
            }

            StartCoroutine(SpawnRandomly());
        }
    }
}
