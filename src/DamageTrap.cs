/*
 * A trap that hurts actors while it is activated: both the actors entering it then and all the
 * actors standing on it when it activates. It spares actors that ignore ground traps or this trap.
 * It stops a sliding actor only while activated, and never one that ignores ground traps. A player
 * it hits is also reported to the perk store.
 */
using System.Linq;

public class DamageTrap : Trap
{
    public int Damage = 1;

    public override bool ShouldStopPlayerSlide(IGridActor actor) {
        if (actor.ShouldIgnoreGroundBaseTraps())
            return false;
        return StateCtrl.State == TrapState.activated;
    }

    protected override void OnActorEnter(IGridActor actor) {
        base.OnActorEnter(actor);
        if (StateCtrl.State == TrapState.activated) {
            Hurt(actor);
        }
    }

    protected override void activated_Enter(){
        AudioHelper.PlaySfx(Sfx.SpikeTrapToggle);
        // Loops over a copy, so changes to OccupiedActors made while hurting cannot break the
        // loop.
        foreach (var actor in OccupiedActors.ToList()) {
            Hurt(actor);
        }
    }

    protected override void deactivated_Enter(){
        AudioHelper.PlaySfx(Sfx.SpikeTrapToggle);
    }

    private void Hurt(IGridActor actor) {
        if (actor.ShouldIgnoreGroundBaseTraps() || actor.ShouldIgnoreTrapEffect(this)) {
            return;
        }
        if (actor is GridPlayerController) {
            Singleton<PerkStore>.Instance.OnPlayerTriggerTrap(this);
        }
        // ApplyDamage is a coroutine, so this trap's object runs it.
        StartCoroutine(actor.ApplyDamage(Damage, gameObject));
    }
}
