/*
 * When a floor is reached, stuns every enemy on it for StunDuration turns, with the player as the
 * source.
 */
using UnityEngine;
using Assets.Scripts.Utilites;

public class StunEnemiesOnPlungePerk : PerkBase
{
    public override bool OnFloorReached(FloorInfo floor)
    {
        foreach (GridEnemyController enemy in floor.Enemies)
        {
            ActorStatusFactory.ApplyStatus<StunnedStatus>(enemy, GameInfo.Player, StatusDurationType.Turns, StunDuration);
        }

        return true;
    }

    public int StunDuration = 3;
}
