/*
 * Drives a grid enemy that the summon-eyestalks ability places and moves around. A MonsterLove
 * state machine picks which of three prebuilt behavior trees is ticked each frame through the
 * State_Update methods. Start builds the trees first and then enters Spawning, where the stalk
 * clears its move cooldown, relocates once and switches to Idle. Idle faces the player, lobs,
 * relocates and waits a turn, over and over; any non-gaze hit sends it to Retreat, where it
 * relocates at once and returns to Idle. Death moves it to Dying, which plays the death sequence.
 */
using System.Collections;
using MonsterLove.StateMachine;

public class EyeStalk : GridEnemyController
{
    public enum State
    {
        Spawning,
        Idle,
        Retreat,
        Dying
    }


    public bool MinorGazeEnabled = true;

    private StateMachine<State> _StateCtrl;
    private Task _SpawningBehavior;
    private Task _IdleBehavior;
    private Task _RetreatBehavior;

    /// The node, created by the summon eyestalks ability, this stalk is associated with
    public NodeParameter<IOccupiable> TargetMoveSpace = new NodeParameter<IOccupiable>();

    public SummonEyeStalks SourceAbility;
    public MinorGaze MinorGazeAbility;
    public Lob LobAbility;

    public EyeStalkMove MoveAbility;

    #region Unity Callbacks

    protected override void Start()
    {
        base.Start();

        Init_IdleBehavior();
        Init_SpawningBehavior();
        Retreat_InitBehavior();

        // The lob target is fixed to the player actor held on the blackboard when the stalk
        // starts.
        LobAbility.TargetActor = WorldBlackBoard.Player.Value;

        // The trees are built before the state machine exists; their lambdas read _StateCtrl only
        // when they run, and by then it has been assigned.
        _StateCtrl = StateMachine<State>.Initialize(this);
        _StateCtrl.ChangeState(State.Spawning);

        // The stalk starts hidden, along with its UI.
        Animator.SetVisible(false);
        SetUIVisable(false);
    }

    #endregion

    public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None,
                                            DamageType damageType = DamageType.Normal)
    {
        // Gaze damage is dropped before the retreat check, so a gaze neither hurts the stalk nor
        // makes it move.
        if (damageType == DamageType.Gaze)
        {
            yield break;
        }

        // The switch to Retreat happens before base damage is applied. If that damage kills, Death
        // moves the state on to Dying. Without this check a dying stalk would be pulled back into
        // Retreat.
        if (!IsDieing())
        {
            _StateCtrl.ChangeState(State.Retreat);
        }

        yield return base.ApplyDamage(amount, source, direction, damageType);
    }

    public override bool IsDieing()
    {
        // A pending change to Dying also counts, so the stalk reports dying as soon as Death
        // requests it.
        return _StateCtrl.IsOrWillBeState(State.Dying);
    }

    public override void Death(object source)
    {
        base.Death(source);
        _StateCtrl.ChangeState(State.Dying);
    }

    //Attack Tasks

    public override void Leave(IOccupiable tile, bool triggerEvents)
    {
        base.Leave(tile, triggerEvents);
    }

    private Task MinorGazeAttack()
    {
        
        return new Sequencer(
            new IfTrue(() => MinorGazeEnabled)
            {
                TrueTask = new InLane(CurrentSpace, WorldBlackBoard.PlayerSpace)
                {
                    TrueTask = new Sequencer(
                        new PerformAction(() => MinorGazeAbility.AbilityBehavior.Reset()),
                        MinorGazeAbility.AbilityBehavior
                    )
                }
            });
    }

    private Task LobAttack()
    {
        return new Sequencer(
            new PerformAction(() =>
            {
                LobAbility.AbilityBehavior.Reset();
            }),
            LobAbility.AbilityBehavior)
        { continueOnFail = false };
    }

    // End Attack Tasks

    // Ability Tasks

    private Task ChangePosition()
    {
        return new Sequencer(
                     new PerformAction(() =>
                      {
                          // Copies the summon ability's current valid locations just before
                          // moving, so the move uses the latest list.
                          MoveAbility.ValidSpacesToMoveTo = SourceAbility.ValidEyeStalkLocations;
                      }),
                MoveAbility.AbilityBehavior
            );
    }

    // Spawning Behavior Tree

    private void Init_SpawningBehavior()
    {
        // Clearing the move cooldown first lets the spawn relocation run at once; after it, the
        // last step hands control to Idle.
        _SpawningBehavior = new Repeater(
            new PerformAction(() => MoveAbility.AbiltiyCooldownCtrl.ClearCooldown()),
            ChangePosition(),
            new PerformAction(() => _StateCtrl.ChangeState(State.Idle))
        )
        {
            repeatForever = true,
            endOnFailure = true

        };
    }

    private void Spawning_Update()
    {
        _SpawningBehavior.Update();
    }


    // Idle Behavior Tree

    private void Init_IdleBehavior()
    {
        // One pass per turn: face the player, lob, relocate, then wait a turn. endOnFailure is
        // false here, unlike in the spawning tree.
        _IdleBehavior = new Repeater(
            new FaceTowardsTarget(this, WorldBlackBoard.Player),
            LobAttack(),
            ChangePosition(),
            new WaitTurns(1))
        {
            repeatForever = true,
            endOnFailure = false
        };
    }

    private void Idle_Update()
    {
        _IdleBehavior.Update();
    }

    // Retreat Behavor Tree

    private void Retreat_InitBehavior()
    {
        _RetreatBehavior = new Repeater(
             ChangePosition(),
            new PerformAction(() => _StateCtrl.ChangeState(State.Idle))
        )
        {
            repeatForever = true,
            endOnFailure = false
        };
    }

    private void Retreat_Enter()
    {
        // Clearing the cooldown on entry lets the retreat relocation run as soon as the stalk is
        // hit, instead of waiting out the cooldown.
        MoveAbility.AbiltiyCooldownCtrl.ClearCooldown();
    }

    private void Retreat_Update()
    {
        _RetreatBehavior.Update();
    }

    // Dying Behavior Tree

    private IEnumerator Dying_Enter()
    {
        // Lowers the Surfaced flag before the shared death sequence plays.
        Animator.SetBool("Surfaced", false);
        yield return DeathSequence();
    }

}
