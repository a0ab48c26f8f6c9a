/*
 * Gas trap that applies a status at the start of each turn while it is activated and actors stand
 * on it. It subscribes to TurnController's new-turn event in Start and unsubscribes in OnDestroy.
 * Its state entry hooks are empty, so activation matters only through these turn checks and
 * ShouldStopPlayerSlide.
 */
using System.Linq;
using UnityEngine;

public class StatusTrap : Trap
{
    public StatusTrapTypes GasStatusType;
    public int StatusDuration = 3;
    public EffectFactory.Effect TriggerEffect;

    public override bool ShouldStopPlayerSlide(IGridActor actor) {
        if (actor.ShouldIgnoreGroundBaseTraps())
            return false;
        return StateCtrl.State == TrapState.activated;
    }

    void Start() {
        Singleton<TurnController>.Instance.OnNewTurnEvent += this.OnNewTurnEvent;
    }

    protected override void OnDestroy() {
        if (Singleton<TurnController>.Instance != null)
            Singleton<TurnController>.Instance.OnNewTurnEvent -= this.OnNewTurnEvent;
        base.OnDestroy();
    }

    void OnNewTurnEvent(int turnNumber) {
        if (StateCtrl.State == TrapState.activated && OccupiedActors.Any()){
            // One exempt occupant cancels the whole application for that turn, even if other
            // occupants could be affected.
            if (OccupiedActors.Any(a => !a.CanBeEffectedByStatuses || a.ShouldIgnoreGroundBaseTraps() ||  a.ShouldIgnoreTrapEffect(null)  ) ) {
                return;
            }
            ApplyStatus();
        }
    }

    protected override void activated_Enter(){
    }

    protected override void deactivated_Enter(){
    }
    private void ApplyStatus() {
        //Spawn effect on myself
        TriggerEffect.Spawn(StandPosition);
        // The perk store is told only when the player is among the occupants.
        if (OccupiedActors.Any(a => a is GridPlayerController))
            Singleton<PerkStore>.Instance.OnPlayerTriggerTrap(this);
        
        switch (GasStatusType) {
            case StatusTrapTypes.Confused:
            AudioHelper.PlaySfx(Sfx.GasSpray);
            ActorStatusFactory.ApplyStatus<ConfusedActorStatus>(this, gameObject, StatusDurationType.Tile, StatusDuration);
                break;
        }
    }
}
