/*
 * Puts a one-turn LeechActorStatus on every attackable actor within radius 100 of the actor's
 * tile, except the actor itself, which is recorded as the status source.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Utilites;
public class LeechPotionStatus : PotionStatus
{
    private float _Radius = 100f;
    private int _LeechDuration = 1;
    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();

        var tilesInRadius = ((TileBase)Actor.DominateSpace).GetTilesInRadius(_Radius);
        var spawnPoint = Actor.ActorPosition + Actor.CenterOfMassOffset;

        var effectedActors = tilesInRadius.SelectMany(tile => tile.OccupiedActors.Where(a => a.CanBeAttacked)).ToList();
        if (effectedActors.Any())
        {
            SuccessfullyHit(effectedActors, spawnPoint);
        }
    }

    private void SuccessfullyHit(List<IGridActor> effectedActors, Vector3 spawnPoint)
    {
        foreach (var actor in effectedActors)
        {
            if (actor == Actor) continue;

            var status = ActorStatusFactory.ApplyStatus<LeechActorStatus>(actor, Actor, StatusDurationType.Turns, _LeechDuration);
            // Potency is truncated to an int strength: 1.5 gives 1, 2 gives 2, and anything below
            // 1 gives 0.
            status.Strength = (int)PotencyMultiplier;
            status.Color = Metadata.Tint;
        }
    }
}
