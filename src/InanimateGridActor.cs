/*
 * Base for static grid objects that can be attacked but are never knocked back, teleported or
 * affected by statuses. Start binds a MonsterLove state machine to this object and begins in
 * Stationary. IsDieing is true once Destroying is current or pending.
 */
using MonsterLove.StateMachine;

public class InanimateGridActor : ActorBase
{
    public enum State
    {
        Stationary,
        Destroying
    }

    protected StateMachine<State> _StateCtrl;

    public override bool IgnoreRangedAttacks { get { return false; } }
    public override bool CanBeKnockedBack { get { return false; } }
    public override bool CanBeEffectedByStatuses { get { return false; } }
    public override bool CanBeAttacked { get { return true; } }
    public override bool CanBeTeleported { get { return false; } }

    void Start()
    {
        _StateCtrl = StateMachine<State>.Initialize(this);
        _StateCtrl.ChangeState(State.Stationary);
    }
    public override bool IsDieing()
    {
        return _StateCtrl.IsOrWillBeState(State.Destroying);
    }
}
