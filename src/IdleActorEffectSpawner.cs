/*
 * Spawns an Effect at this object when the base listener reports an actor entering a tile, and
 * fizzles it out when the actor leaves. Init starts the first spawn if StartSpawned is set. Each
 * spawn waits SpawnDelayTime, optionally attaches the effect to this object and records it.
 * StopSpawning and OnDestroy then fizzle every recorded instance over FizzleDuration.
 */
using System.Collections;
using System.Collections.Generic;
using static EffectFactory;
using UnityEngine;

public class IdleActorEffectSpawner : ActorEventListenerParticleTrigger
{
    public Effect Effect;

    public bool AttachSpawnedEffects;

    public bool StartSpawned = true;

    public float SpawnDelayTime;

    public float FizzleDuration = 0.5f;

    private Coroutine _SpawningSequence;

    private List<GameObject> _SpawnedInstances = new List<GameObject>();

    protected override void Init()
    {
        base.Init();
        if (StartSpawned)
        {
            StartSpawning();
        }
    }

    private void StartSpawning()
    {
        if (_SpawningSequence != null)
        {
            StopCoroutine(_SpawningSequence);
        }
        _SpawningSequence = StartCoroutine(SpawnEffect());
    }

    private void StopSpawning()
    {
        if (_SpawningSequence != null)
        {
            // Stopping the pending coroutine cancels a spawn still inside its delay, so an actor
            // that leaves quickly causes no spawn.
            StopCoroutine(_SpawningSequence);
        }

        foreach (GameObject spawnedInstance in _SpawnedInstances)
        {
            spawnedInstance.Fizzle(0, FizzleDuration);
        }
        _SpawnedInstances.Clear();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        StopSpawning();
    }

    private IEnumerator SpawnEffect()
    {
        yield return new WaitForSeconds(SpawnDelayTime);

        GameObject spawnedEffect = Effect.Spawn(transform.position);
        if (AttachSpawnedEffects)
        {
            spawnedEffect.AttachTo(gameObject);
        }

        _SpawnedInstances.AddIfUnique(spawnedEffect);
    }

    protected override void OnActorEnteredTile(ActorBase actor, IOccupiable tile)
    {
        StartSpawning();
    }

    protected override void OnActorLeaveTile(ActorBase actor, IOccupiable tile)
    {
        StopSpawning();
    }
}
