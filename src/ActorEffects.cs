/*
 * Spawns particle prefabs at the actor's position for movement in each of the four diagonal
 * directions, for death and for damage. Each slot is a ParticleEffectSpawnData that instantiates
 * its asset at the given point plus its own offset and schedules the copy for destruction. The
 * grid actor controller is cached in Awake, and every spawn position is read from it.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(GridActorController))]
public class ActorEffects : MonoBehaviour
{
    protected GridActorController Actor;

    [SerializeField] private ParticleEffectSpawnData MoveEffect_NorthEast;

    [SerializeField] private ParticleEffectSpawnData MoveEffect_NorthWest;

    [SerializeField] private ParticleEffectSpawnData MoveEffect_SouthEast;

    [SerializeField] private ParticleEffectSpawnData MoveEffect_SouthWest;

    [SerializeField] private ParticleEffectSpawnData DeathEffect;

    [SerializeField] private ParticleEffectSpawnData DamagedEffect;

    /// <summary>
    /// Read from the controller cached in Awake, so no effect can spawn before Awake has run; each
    /// effect then adds its own SpawnOffset to this point.
    /// </summary>
    public Vector3 RootSpawnPosition => Actor.transform.position;

    protected virtual void Awake()
    {
        Actor = GetComponent<GridActorController>();
    }

    public void ActorMoveStartedEffect(IGridActor actor, Direction direction)
    {
        // Only the four diagonals spawn a move effect; any other direction matches no case and
        // nothing is spawned.
        switch (direction)
        {
            case Direction.NorthEast:
                MoveEffect_NorthEast.Spawn(RootSpawnPosition);
                break;

            case Direction.NorthWest:
                MoveEffect_NorthWest.Spawn(RootSpawnPosition);
                break;

            case Direction.SouthEast:
                MoveEffect_SouthEast.Spawn(RootSpawnPosition);
                break;

            case Direction.SouthWest:
                MoveEffect_SouthWest.Spawn(RootSpawnPosition);
                break;
        }
    }

    public void PlaySlidingEffect(Direction direction)
    {
        var effect = GetMoveEffect(direction);
        effect.Spawn(RootSpawnPosition);
    }

    /// <summary>
    /// Maps a diagonal to its configured slot and returns null for every other direction.
    /// </summary>
    public ParticleEffectSpawnData GetMoveEffect(Direction direction)
    {
        switch (direction)
        {
            case Direction.NorthEast:
                return MoveEffect_NorthEast;

            case Direction.NorthWest:
                return MoveEffect_NorthWest;

            case Direction.SouthEast:
                return MoveEffect_SouthEast;

            case Direction.SouthWest:
                return MoveEffect_SouthWest;

            default:
                return null;
        }
    }

    public void ActorDeathEffect(IGridActor actor)
    {
        DeathEffect.Spawn(RootSpawnPosition);
    }

    protected virtual void ActorDamagedEffect(IGridActor actor, int damagedTaken)
    {
        DamagedEffect.Spawn(RootSpawnPosition);
    }

    [System.Serializable]
    public class ParticleEffectSpawnData
    {
        public Vector3 SpawnOffset;
        public GameObject ParticleEffectAsset;
        public float Duration = 5;

        public ParticleSystem Spawn(Vector3 location)
        {
            // An empty asset slot turns the spawn into a no-op that returns null.
            if (ParticleEffectAsset == null)
            {
                return null;
            }

            var particle = Instantiate(ParticleEffectAsset, location + SpawnOffset, Quaternion.identity);
            // The copy is destroyed Duration seconds after spawning, 5 by default, whether or not
            // its particles have finished.
            Destroy(particle, Duration);
            // Only the root object of the copy is searched, so this is null when the prefab keeps
            // its ParticleSystem on a child.
            return particle.GetComponent<ParticleSystem>();
        }
    }
}
