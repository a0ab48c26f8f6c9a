/*
 * On Start, removes itself in demo mode or when PerkStore holds no stored perks; otherwise it
 * waits in Idle. A hit while Idle enters Interacting, which starts perk withdrawal with
 * OnWithdrawingStopped as the callback.
 */
using System.Linq;
using _DataPersistance.Plunge;
using MonsterLove.StateMachine;

public class PerkWithdrawlActor : InteractableActor
{
    public enum States
    {
        Idle,
        Leaving,
        Interacting,
    }

    private StateMachine<States> _StateCtrl;

    protected void Start()
    {
        _StateCtrl = StateMachine<States>.Initialize(this);
        if (Singleton<ProgressController>.Instance.Demo ||
            !Singleton<PerkStore>.Instance.GetStoredPerks().Any())
        {
            Kill();
            return;
        }

        _StateCtrl.ChangeState(States.Idle);
    }

    /// <summary>
    /// A null perk means nothing was withdrawn, so the actor returns to Idle and can be used again.
    /// A chosen perk sends it to Leaving, whose entry kills it.
    /// </summary>
    private void OnWithdrawingStopped(PerkData perkSelected)
    {
        if (perkSelected == null)
        {
            _StateCtrl.ChangeState(States.Idle);
            return;
        }

        _StateCtrl.ChangeState(States.Leaving);
    }

    protected override void Interact()
    {
        States states = _StateCtrl.State;
        if (states == States.Idle)
        {
            _StateCtrl.ChangeState(States.Interacting);
        }
    }

    private void Interacting_Enter()
    {
        Singleton<MasterGameStateController>.Instance.StartWithdrawingPerk(OnWithdrawingStopped);
    }

    private void Leaving_Enter()
    {
        Kill();
    }
}
