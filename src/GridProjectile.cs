/*
 * Init stores the attack power and the arc start point, then runs ProjectileTravel as a coroutine
 * and flags completion when it returns. By default the travel traces from the origin, picks the
 * first hostile attackable actor hit, or else the furthest tile reached. CollideWith then moves
 * the object along a DOTween jump arc and applies damage. Update turns the sprite along its motion
 * and counts elapsed time. ProjectileTravelCompleted lets callers stop waiting once travel ends or
 * after two seconds.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class GridProjectile : ActorBase
{
    [RangeAttribute( 0.01f, 2f )]
    public float ThrowHeightCoef = 0.25f;
    public float Speed = 2f;
    public Vector3 HitTargetOffset;

    /// <summary>
    /// Time limit used by ProjectileTravelCompleted, so a stalled travel coroutine cannot block
    /// callers forever.
    /// </summary>
    private float _maxTimeSeconds = 2f;

    [HideInInspector]
    public TileBase TargetTile;
    protected Vector3 _lastPos;
    protected Vector3 _StartPos;

    public float TimeBeforeProjectileDespawn;
    public float DespawnProjectileTime;
    public GameObject Source;
    private bool _ProjectTileTravelCompleted;
    private float _travelTime = 0.0f;

    public override bool CanBeAttacked { get { return false; } }
    public override bool CanBeKnockedBack { get { return false; } }

    public IEnumerator Init(IOccupiable orgin, Direction travelDirection, int range, int attackPower, Vector3 startPos)
    {
        BaseAttackPower = attackPower;
        _StartPos = startPos;
        // Seeds the last position at the spawn point, so the first Update has no motion to aim
        // along and leaves the rotation alone.
        _lastPos = transform.position;

        _ProjectTileTravelCompleted = false;
        yield return ProjectileTravel(orgin, travelDirection, range);
        _ProjectTileTravelCompleted = true;
    }

    public void Update()
    {
        UpdateRotation();

        if (!_ProjectTileTravelCompleted)
        {
            _travelTime += Time.deltaTime;
        }
    }

    private void UpdateRotation()
    {
        if (_lastPos == transform.position)
        {
            return;
        }

        // The z rotation follows the frame-to-frame movement; for example, a step of (+1, +1)
        // gives atan2(1, 1) = 45 degrees.
        var heading = transform.position.x - _lastPos.x;
        float angle = Mathf.Atan2(transform.position.y - _lastPos.y, heading) * Mathf.Rad2Deg;

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        _lastPos = transform.position;
    }

    public virtual IEnumerator ProjectileTravel(IOccupiable orgin, Direction direction, int distance)
    {
        var trace = orgin.Trace(direction, false, distance, true);
        // Friendly actors, actors that cannot be attacked and actors that ignore ranged attacks
        // are skipped, so the projectile flies past them.
        var spillOverHitActors =
            trace.HitActors.Where(a => a.CanBeAttacked && !a.Friendly && !a.IgnoreRangedAttacks);
        if (spillOverHitActors.Any())
        {
            var target = spillOverHitActors.First();
            target.Targeted = true;
            // The damage goes to the space the actor dominates, not to the actor itself. Targeted
            // stays true for the whole flight and impact.
            yield return CollideWith((IAttackable) target.DominateSpace, direction);
            target.Targeted = false;
        }
        else
        {
            // Walks the trace backwards, so the last non-null tile (the furthest one reached) is
            // the one hit, and only that one.
            for (int i = trace.HitSpaces.Length - 1; i >= 0; --i)
            {
                var tile = trace.HitSpaces[i];
                if (tile != null)
                {
                    yield return CollideWith(tile, direction);
                    break;
                }
            }
        }

        yield return new WaitForSeconds(TimeBeforeProjectileDespawn);

        gameObject.Despawn(DespawnProjectileTime);
    }

    protected virtual IEnumerator CollideWith(IAttackable attackable, Direction direction)
    {
        // A null target removes the projectile at once, with no arc and no despawn delay.
        if (attackable == null)
        {
            Destroy(this.gameObject);
            yield break;
        }

        Vector3 endPos = (attackable.OccupiedActors.Any())
            ? attackable.StandPosition + HitTargetOffset
            : attackable.StandPosition;
        // The arc scales with distance. With a distance of 4 and the defaults, the jump height is
        // 0.25 * 4 = 1 and the duration is 4 / 2 = 2 seconds.
        var distance = Vector3.Distance(endPos, _StartPos);
        yield return transform.DOJump(endPos, ThrowHeightCoef * distance, 1, distance / Speed)
            .WaitForCompletion();
        yield return attackable.ApplyDamage(AttackPower, Source, direction);
    }

    public bool ProjectileTravelCompleted()
    {
        // Returns true either when the travel has finished or once _travelTime reaches
        // _maxTimeSeconds.
        return (_ProjectTileTravelCompleted || _travelTime >= _maxTimeSeconds);
    }

    public override bool IsDieing()
    {
        return false;
    }
}
