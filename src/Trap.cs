/*
 * Base class for switchable traps driven by a MonsterLove state machine over TrapState. Initialize
 * builds the machine, passes through unitialized, copies the switch tag and then enters activated
 * or deactivated according to the seed's starting state. Subclasses supply the entry hooks for
 * those two states.
 */
using DG.Tweening;
using MonsterLove.StateMachine;
using UnityEngine;

public abstract class Trap : TileBase
{
    public string SwitchId;

    protected StateMachine<TrapState> StateCtrl;
    public DOTweenAnimation ShakeAnimation;

    public string ActiveSpriteName;
    public string DisabledSpriteName;
    public Vector3 TogglePunchVector = new Vector3(-0.2f, 0.2f, 0f);
    public float ToggleEffectDuration = .1f;

    public bool IsActive() {
        // A pending transition into activated already counts as active.
        return StateCtrl.IsOrWillBeState(TrapState.activated);
    }

    public override void Initialize(TileSeedInfo seedInfo) {
        base.Initialize(seedInfo);

        StateCtrl = StateMachine<TrapState>.Initialize(this);
        StateCtrl.ChangeState(TrapState.unitialized);

        SwitchId = _SeedInfo.TrapArguments.SwitchTagId;
        
        if (_SeedInfo.TrapArguments.StartingState) {
            StateCtrl.ChangeState(TrapState.activated);
        } else {
            StateCtrl.ChangeState(TrapState.deactivated);
        }
    }

    public void ToggleTrap() {
        // Transitional states are treated as their targets, so activating toggles to deactivated
        // and deactivating toggles to activated; unitialized is left unchanged.
        switch (StateCtrl.State) {
            case TrapState.activating:
            case TrapState.activated:
                StateCtrl.ChangeState(TrapState.deactivated);
                break;
            case TrapState.deactivating:
            case TrapState.deactivated:
                StateCtrl.ChangeState(TrapState.activated);
                break;
        }
    }

    protected abstract void activated_Enter();
    protected abstract void deactivated_Enter();
}
