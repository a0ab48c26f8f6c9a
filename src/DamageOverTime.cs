/*
 * Each time the player's attack hits actors, it applies a DamagePerTurnStatus lasting Duration
 * turns to every hit actor, then returns true.
 */
using System.Collections.Generic;

public class DamageOverTime : PerkBase
{
    public int Duration = 1;

    public override bool OnPlayerHitActors(List<IGridActor> hitActors, int amount)
    {
        foreach (var actor in hitActors)
        {
            ActorStatusFactory.ApplyStatus<DamagePerTurnStatus>(actor, GameInfo.Player.gameObject, StatusDurationType.Turns, Duration);
        }
        return true;
    }
}
