/*
 * Throws NumberOfEmbers projectiles at random tiles within Range of the actor. The random targets
 * are chosen once, cached, and reused on every frame's update so the telegraph stays stable.
 * ReadyAbility clears the cache to draw fresh targets for each use, and ExecuteAbility fires one
 * projectile per target in turn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.Utilites;

public class DarkFlameScatterAbility : ThrowProjectile
{
    public int NumberOfEmbers = 1;

    private List<TileBase> _EmberTargets = new List<TileBase>();

    public override void UpdateEffectedTiles()
    {
        if (Actor.DominateSpace == null)
        {
            EffectedTiles = new TileBase[0];
            return;
        }

        // Once the cache holds the full count, the same targets are returned instead of being
        // redrawn each frame.
        if(_EmberTargets.Count == NumberOfEmbers)
        {
            EffectedTiles = _EmberTargets.ToArray();            
            return;
        }

        TileBase target = (TileBase)Actor.DominateSpace;
        List<TileBase> mightHitTiles = new List<TileBase>();

        foreach (TileBase tile in Actor.Floor.Tiles)
        {
            if (tile == target)
                continue;

            // Distance is rounded up before comparing. With Range 2, a tile at distance 2.2 rounds
            // to 3 and is left out, while 1.6 rounds to 2 and is kept.
            if (Mathf.CeilToInt(target.GetDistance(tile)) <= Range)
                mightHitTiles.Add(tile);
        }

        EffectedTiles = mightHitTiles.PickRandom(NumberOfEmbers).ToArray();
        _EmberTargets = new List<TileBase>(EffectedTiles);
    }

    public override void ReadyAbility()
    {
        // Clearing first makes the next UpdateEffectedTiles pick new targets.
        _EmberTargets.Clear();
        base.ReadyAbility();
    }

    protected override IEnumerator ExecuteAbility()
    {
        foreach (TileBase target in EffectedTiles)
        {
            // Each projectile is awaited, so embers land one after another.
            yield return SpawnProjectile(Actor.DominateSpace, target);
        }
    }

    public IEnumerator SpawnProjectile(IOccupiable space, IOccupiable target)
    {
        if (space == null)
            yield break;

        // Spawned at the actor's space plus ThrowOrginOffset.
        Transform projectileObj = Instantiate(ProjectileAsset, space.transform.position + ThrowOrginOffset, Quaternion.identity);
        GridProjectile projectile = projectileObj.GetComponent<GridProjectile>();

        projectile.Source = gameObject;
        SpawnedProjectile = projectile;

        projectile.TargetTile = (TileBase)target;
        GameInfo.StartChildCoroutine(projectile.Init(space, Actor.FacingDirection, Range, Actor.BaseAttackPower, space.StandPosition + ThrowOrginOffset));

        // Waits until the projectile is destroyed or reports that its travel has finished.
        yield return new WaitWhile(() => projectile != null && !projectile.ProjectileTravelCompleted());
    }
}
