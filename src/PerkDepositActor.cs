/*
 * On Start, removes itself in demo mode or when no perks have been collected; otherwise it waits
 * in Idle. A hit while Idle moves it to Interacting, which starts the perk deposit flow with
 * OnDepositingStopped as the callback. A null result returns it to Idle so it can be used again,
 * while a chosen perk sends it to Leaving, which kills the actor.
 */
using System.Linq;
using _DataPersistance.Plunge;
using MonsterLove.StateMachine;

public class PerkDepositActor : InteractableActor
{
    public delegate void OnPerkDepositingInteractionStoppedEventHandler(PerkData selected);

    public enum States
    {
        Idle,
        Leaving,
        Interacting,
    }

    private StateMachine<States> _StateCtrl;

    protected void Start()
    {
        // The state machine is created before the early Kill, so it exists even on the removal
        // path.
        _StateCtrl = StateMachine<States>.Initialize(this);
        if (Singleton<ProgressController>.Instance.Demo ||
            !Singleton<PerkStore>.Instance.CollectedPerks.Any())
        {
            Kill();
            return;
        }

        _StateCtrl.ChangeState(States.Idle);
    }

    protected override void Interact()
    {
        States states = _StateCtrl.State;
        // Hits in any state other than Idle are ignored, so repeated hits during the deposit flow
        // cannot start it twice.
        if (states == States.Idle)
        {
            _StateCtrl.ChangeState(States.Interacting);
        }
    }


    private void OnDepositingStopped(PerkData perkSelected)
    {
        if (perkSelected == null)
        {
            _StateCtrl.ChangeState(States.Idle);
            return;
        }

        _StateCtrl.ChangeState(States.Leaving);
    }

    private void Idle_Enter()
    {
    }

    private void Interacting_Enter()
    {
        Singleton<MasterGameStateController>.Instance.StartDepositingPerk(OnDepositingStopped);
    }

    private void Leaving_Enter()
    {
        Kill();
    }
}
