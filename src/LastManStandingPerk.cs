/*
 * Curses both the player and the last remaining enemy for the rest of a non-boss floor and starts
 * a lethal buff. The check runs on reaching a floor, which records the floor and whether it
 * contains a BlockBossController. It also runs after each enemy defeat, counting the enemies that
 * are not dying.
 */
using System.Collections.Generic;
using System.Linq;

public class LastManStandingPerk : PerkBase
{
    private bool _IsBossFloor;
    private FloorInfo _CurrentFloor;
    public BuffData LethalBuff;

    public override bool OnFloorReached(FloorInfo floor)
    {
        EndBuff(LethalBuff, false);

        _CurrentFloor = floor;
        _IsBossFloor = floor.GetComponentInChildren<BlockBossController>() != null;
        //When entering a new floor, if this floor is a boss floor or the player isn't fighting the final enemy then return
        if (!_IsBossFloor && _CurrentFloor.Enemies.Count == 1)
        {
            ApplyStatuses(_CurrentFloor.Enemies[0]);

            return true;
        }

        return false;
    }

    public override bool OnEnemyDefeated(IGridActor actor)
    {
        if (_IsBossFloor)
        {
            return false;
        }

        // SafeRemove drops the defeated actor in case it is still counted as alive. For example,
        // three enemies with one defeated leaves two, so nothing procs.
        List<IGridActor> activeEnemies = _CurrentFloor.Enemies.Where(e => !e.IsDieing()).Cast<IGridActor>().ToList();
        activeEnemies.SafeRemove(actor);

        if (activeEnemies.Count == 1)
        {
            ApplyStatuses((ActorBase)activeEnemies[0]);

            return true;
        }
        else if (activeEnemies.Count == 0)
        {
            // With no enemies left, the buff ends and the player's curse is removed.
            EndBuff(LethalBuff, false);
            ActorStatusFactory.RemoveActorStatus<CursedActorStatus>(GameInfo.Player);
        }

        return false;
    }

    private void ApplyStatuses(ActorBase lastEnemy)
    {
        StartBuff(LethalBuff, false);
        ActorStatusFactory.ApplyStatus<CursedActorStatus>(GameInfo.Player, this, StatusDurationType.Floor, 1);
        ActorStatusFactory.ApplyStatus<CursedActorStatus>(lastEnemy, this, StatusDurationType.Floor, 1);
    }
}
