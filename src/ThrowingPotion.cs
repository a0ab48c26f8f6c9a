/*
 * Flies straight to TargetTile in one arc, then deals poison damage at AttackPower to each
 * neighbouring tile and to the target. After that it spawns DetonationEffect at the target and
 * plays a glass break sound, followed shortly by a gas spray sound. The projectile's own game
 * object is passed as the damage source.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class ThrowingPotion : GridProjectile
{
    public EffectFactory.Effect DetonationEffect;

    public override IEnumerator ProjectileTravel(IOccupiable orgin, Direction direction, int distance)
    {
        yield return CollideWith(TargetTile, direction);
        yield return new WaitForSeconds(TimeBeforeProjectileDespawn);
        gameObject.Despawn(DespawnProjectileTime);
    }

    protected override IEnumerator CollideWith(IAttackable attackable, Direction direction)
    {
        var endPos = (attackable.OccupiedActors.Any())
            ? attackable.StandPosition + HitTargetOffset
            : attackable.StandPosition;
        var distance = Vector3.Distance(endPos, _StartPos);

        yield return transform.DOJump(endPos, ThrowHeightCoef * distance, 1, distance / Speed)
            .WaitForCompletion();

        var tile = ((IOccupiable) attackable);
        // Each neighbour's damage coroutine finishes before the next starts, and the centre tile
        // is hit last, with direction North instead of None.
        foreach (var dmgTile in tile.GetNeighboringTiles())
        {
            yield return dmgTile.ApplyDamage(AttackPower, gameObject, Direction.None, DamageType.Poison);
        }

        yield return attackable.ApplyDamage(AttackPower, gameObject, Direction.North, DamageType.Poison);

        DetonationEffect.Spawn(attackable.StandPosition);
        AudioHelper.PlaySfx(Sfx.GlassBreaking[0]);
        // A 0.05 second gap separates the breaking sound from the gas sound.
        yield return new  WaitForSeconds(0.05f);
        AudioHelper.PlaySfx(Sfx.GasSpray);
    }
}
