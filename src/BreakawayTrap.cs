/// <summary>
/// When an actor leaves this tile while the trap is activated, the tile falls away unless the actor
/// ignores ground traps. A leaving player first notifies PerkStore.
/// </summary>
public class BreakawayTrap : Trap
{
    protected override void OnActorLeave(IGridActor actor) {
        base.OnActorLeave(actor);
        if (StateCtrl.State == TrapState.activated && !actor.ShouldIgnoreGroundBaseTraps()) {
            if (actor is GridPlayerController) {
                Singleton<PerkStore>.Instance.OnPlayerTriggerTrap(this);
            }
            Break(TileBreakStyle.FallDown);
        }
    }

    protected override void activated_Enter(){
    }

    protected override void deactivated_Enter(){
    }
}
