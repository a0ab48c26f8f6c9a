/*
 * Flies straight to TargetTile in one arc, ignoring the base class's trace and target choice, and
 * deals no direct damage. On landing it places a DarkFlameTileStatus on that tile for
 * BurningDuration turns and copies the projectile's AttackPower onto the status, so the burn
 * carries the thrower's strength.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class DarkFlameProjectile : GridProjectile
{
    public int BurningDuration = 3;

    public override IEnumerator ProjectileTravel(IOccupiable orgin, Direction direction, int distance)
    {
        yield return CollideWith(TargetTile, direction);

        yield return new WaitForSeconds(TimeBeforeProjectileDespawn);

        gameObject.Despawn(DespawnProjectileTime);
    }

    protected override IEnumerator CollideWith(IAttackable tile, Direction direction)
    {
        // The arc ends raised by HitTargetOffset when the tile holds an actor, so the projectile
        // appears to hit the occupant rather than the floor.
        Vector3 endPos = (tile.OccupiedActors.Any())
            ? tile.StandPosition + HitTargetOffset
            : tile.StandPosition;
        var distance = Vector3.Distance(endPos, _StartPos);
        yield return transform.DOJump(endPos, ThrowHeightCoef * distance, 1, distance / Speed)
            .WaitForCompletion();

        // The cast assumes the target is a TileBase, since only tiles can hold statuses here.
        var tileStatus = ((TileBase) tile).ApplyTileStatus<DarkFlameTileStatus>(Source, StatusDurationType.Turns,
            BurningDuration);
        tileStatus.AttackPower = AttackPower;
    }
}
