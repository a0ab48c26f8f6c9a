/*
 * A beam traced up to Range tiles in the actor's facing direction. Enemies hit are sped up and the
 * player is slowed and damaged, each status lasting StatusDuration turns. The same trace both
 * telegraphs the tiles and decides whether targets are present.
 */
using Scripts.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClockBeam : Ability
{
   
    public int Range = 3;
    public int StatusDuration = 3;

    protected override IEnumerator ExecuteAbility()
    {
        foreach (TileBase tile in EffectedTiles)
        {
            foreach (IGridActor actor in tile.OccupiedActors)
            {
                // Actors that cannot be attacked get no status and no damage.
                if (actor.CanBeAttacked == false)
                    continue;

                if (actor is GridEnemyController)
                {
                    ActorStatusFactory.ApplyStatus<SpeedUpStatus>(actor, Actor, StatusDurationType.Turns, StatusDuration);
                }
                else if(actor is GridPlayerController)
                {
                    ActorStatusFactory.ApplyStatus<SlowDownStatus>(actor, Actor, StatusDurationType.Turns, StatusDuration);
                    // Damage to the player is awaited, so later actors on the beam are processed
                    // only after that hit finishes.
                    yield return actor.ApplyDamage(Actor.BaseAttackPower, Actor, Actor.FacingDirection, DamageType.Normal);
                }
            }
        }
    }

    public override bool ValidTargetsInArea()
    {
        if (Actor.DominateSpace == null)
            return false;

        // Valid only when the trace reports at least one hit actor; with no dominant space there
        // is nothing to trace.
        return Actor.DominateSpace.Trace(Actor.FacingDirection, false, Range, true).HitActors.Any();
    }

    public override void UpdateEffectedTiles()
    {
        if (Actor.DominateSpace == null)
        {
            EffectedTiles = new TileBase[0];
            return;
        }
        
        var traceInfo = Actor.DominateSpace.Trace(Actor.FacingDirection, false, Range, true);

        EffectedTiles = traceInfo.HitSpaces;
    }
}
