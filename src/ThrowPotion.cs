/*
 * Throws a projectile at the tile under a chosen target actor instead of along the facing line.
 * CanPerformAbility, through InRange, resolves and stores that tile and marks it as targeted by
 * this actor. ReadyAbility turns the actor toward the stored tile, and SpawnProjectile launches at
 * it and then clears it once travel ends. The affected area is the target tile plus its
 * neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilites;
using UnityEngine;

public class ThrowPotion : ThrowProjectile {
    public NodeParameter<IGridActor> TargetActor;
    private TileBase _TargetTile;

    public override IEnumerator SpawnProjectile(IOccupiable orgin) {
        // Without a tile stored by an earlier CanPerformAbility check there is nothing to aim at,
        // so no projectile is created.
        if (orgin == null || _TargetTile == null) {
            yield break;
        }

        var projectileObject = ((Transform) Instantiate(ProjectileAsset, orgin.transform.position + ThrowOrginOffset, Quaternion.identity));
        var projectile = projectileObject.GetComponent<GridProjectile>();
        projectile.Source = gameObject;

        SpawnedProjectile = projectile;

        projectile.TargetTile = _TargetTile;
        GameInfo.StartChildCoroutine(projectile.Init(orgin, Actor.FacingDirection, Range, Actor.BaseAttackPower, orgin.StandPosition + ThrowOrginOffset));

        yield return new WaitWhile(() => projectile != null && !projectile.ProjectileTravelCompleted());
        // Clearing the tile after the flight makes UpdateEffectedTiles report no tiles until the
        // next range check stores one.
        _TargetTile = null;
    }

    public override bool CanPerformAbility() {
        // Short-circuit evaluation means InRange, and so the refresh of the target tile, runs only
        // when the ability is off cooldown.
        return !AbiltiyCooldownCtrl.OnCooldown && InRange();
    }

    public override void UpdateEffectedTiles() {
        if (Actor.DominateSpace == null || _TargetTile == null) {
            EffectedTiles = new TileBase[] {};
            return;
        }

        var tiles = new List<TileBase>() {_TargetTile};
        tiles.AddRange(_TargetTile.GetNeighboringTiles());
        EffectedTiles = tiles.ToArray();
    }

    private bool InRange() {
        
        _TargetTile =(TileBase) GetThrowTarget(TargetActor.Value);
        if (_TargetTile != null) {
            _TargetTile.Targeted = Actor;
            return true;
        }
        return false;
    }

    private IOccupiable GetThrowTarget(IGridActor target) {
        if (target == null || target.DominateSpace == null || !(target.DominateSpace is TileBase)) {
            return null;
        }

        TileBase targetTile = (TileBase) target.DominateSpace;
        
        if (targetTile.Targetable(this) && InRangeOfAttack(targetTile)) {
            return target.DominateSpace;
        }
        return null;
    }

    private bool InRangeOfAttack(IOccupiable Space) {
        if (Space == null || Actor.DominateSpace == null) {
            return false;
        }

        // The distance is scaled by a fixed divisor before the comparison, and the result must lie
        // between MinRange and Range inclusive.
        float distanceBetween = Vector3.Distance(Actor.DominateSpace.StandPosition, Space.StandPosition) / 3.41949f;
        return distanceBetween >= MinRange && distanceBetween <= Range;
    }

    public override void ReadyAbility() {
        Direction directionTowardsTarget = Actor.DominateSpace.GetDirectionTowards(_TargetTile, true);
        Actor.FacingDirection = directionTowardsTarget;
        base.ReadyAbility();
    }
}
