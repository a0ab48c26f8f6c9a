/*
 * Flies straight to TargetTile, ignoring the base trace, and deals no damage itself. On landing it
 * plays the goo impact sound and spawns the SpawnedGlob enemy on the target space. The new actor's
 * base attack power is set to the blob's AttackPower, so the spawned glob hits as hard as the
 * thrower.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class StatusPoisonBlob : GridProjectile
{
    public int GasDuration = 3;
    public EnemyTypeData SpawnedGlob;
    public EffectFactory.Effect DetonationEffect;

    public override IEnumerator ProjectileTravel(IOccupiable orgin, Direction direction, int distance)
    {
        yield return CollideWith(TargetTile, direction);

        yield return new WaitForSeconds(TimeBeforeProjectileDespawn);

        gameObject.Despawn(DespawnProjectileTime);
    }

    protected override IEnumerator CollideWith(IAttackable attackable, Direction direction)
    {
        Vector3 endPos = (attackable.OccupiedActors.Any())
            ? attackable.StandPosition + HitTargetOffset
            : attackable.StandPosition;
        var distance = Vector3.Distance(endPos, _StartPos);
        yield return transform.DOJump(endPos, ThrowHeightCoef * distance, 1, distance / Speed)
            .WaitForCompletion();
        AudioHelper.PlaySfx(Sfx.GooImpact);
        // The target is cast to IOccupiable, so it must be a space that can hold the spawned
        // actor.
        ActorFactory.SpawnActor(SpawnedGlob, (IOccupiable) attackable)
            .BaseAttackPower = AttackPower;
    }
}
