/*
 * Lobs a projectile at a tile on or next to a target actor. CanPerformAbility picks that tile and
 * marks it Targeted. ReadyAbility turns the actor toward the tile and starts the lob animation,
 * and SpawnProjectile launches the projectile and clears the tile once its flight ends. OnDestroy
 * releases the Targeted mark if this actor still holds it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;
using Random = UnityEngine.Random;

public class Lob : ThrowProjectile
{
    public IGridActor TargetActor;

    private TileBase _TargetTile;

    public override void UpdateEffectedTiles()
    {
        // Until InRange has picked a tile, no tile is shown as affected.
        if (Actor.DominateSpace == null || _TargetTile == null)
        {
            EffectedTiles = new TileBase[0];
            return;
        }

        var tiles = new List<TileBase>
        {
            _TargetTile
        };

        EffectedTiles = tiles.ToArray();
    }

    public override IEnumerator SpawnProjectile(IOccupiable orgin)
    {
        if(orgin == null || _TargetTile == null) yield break;
        
        var projectileGameObject = Instantiate(ProjectileAsset, orgin.transform.position + ThrowOrginOffset, Quaternion.identity);
        var projectile = projectileGameObject.GetComponent<GridProjectile>();
        projectile.Source = gameObject; 
        
        SpawnedProjectile = projectile;
        projectile.TargetTile = _TargetTile;
        GameInfo.StartChildCoroutine(projectile.Init(orgin, Actor.FacingDirection, Range,  Actor.BaseAttackPower,orgin.StandPosition + ThrowOrginOffset));
        // Waits until the projectile is destroyed or reports that its travel is complete.
        yield return new WaitWhile(() => projectile != null && !projectile.ProjectileTravelCompleted());
        _TargetTile = null;
    }

    public override void ReadyAbility()
    {
        // Uses the tile chosen by the last CanPerformAbility call.
        Direction dirFacing = Actor.DominateSpace.GetDirectionTowards(_TargetTile);
        Actor.FacingDirection = dirFacing;
        Actor.Animator.SetBool("PoisonLob", true);
        base.ReadyAbility();
    }

    protected override IEnumerator ExecuteAbility()
    {
        Actor.Animator.SetBool("PoisonLob", false);
        yield return base.ExecuteAbility();
    }

    public override bool CanPerformAbility()
    {
        return !AbiltiyCooldownCtrl.OnCooldown && InRange();
    }
    
    private bool InRange()
    {
        // Picking the tile is a side effect of the range check, and the chosen tile is claimed
        // with Targeted right away.
        _TargetTile = GetLobTarget(TargetActor) as TileBase;
        if (_TargetTile != null)
        {
            _TargetTile.Targeted = Actor;
            return true;
        }
        return false;
    }
    
    private IOccupiable GetLobTarget(IGridActor target)
    {
        if (target == null || target.DominateSpace == null || !(target.DominateSpace is TileBase))
            return null;
        
        TileBase tile = (TileBase) target.DominateSpace;
        
        // The target's own tile is preferred. Otherwise the first neighbor that is targetable and
        // in range is used, or null if there is none.
        if (tile.Targetable(this) && InRangeOfAttack(tile))
            return target.DominateSpace;

        return tile
            .GetNeighboringTiles()
            .FirstOrDefault(t => t.Targetable(Actor) && InRangeOfAttack(t));
    }
    
    private bool InRangeOfAttack(IOccupiable Space)
    {
        if (Space == null || Actor.DominateSpace == null)
            return false;

        // The distance is divided by 3.41949 before the range test. So 6.83898 world units gives
        // 2, which passes when MinRange ≤ 2 ≤ Range; both bounds are inclusive.
        float distance = Vector3.Distance(Actor.DominateSpace.StandPosition, Space.StandPosition) / 3.41949f;
        return distance >= MinRange && distance <= Range;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears only the mark this actor set, leaving a claim made by another actor untouched.
        if (_TargetTile != null && _TargetTile.Targeted.Equals(Actor))
        {
            _TargetTile.Targeted = null;
        }
    }
}
