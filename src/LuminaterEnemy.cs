/*
 * Enemy run by a MonsterLove state machine, which picks up Idle_Update, RunningAway_Update and
 * Dying_Enter by name. Each Idle pass runs the universal behavior, then throws a dark flame when
 * that ability allows. It then flees if the player is within two tiles and wanders otherwise.
 * RunningAway moves away from the player and then returns to Idle, and Death switches to Dying,
 * which plays the death sequence.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LuminaterEnemy : GridEnemyController
{
    private enum State
    {
        Idle,
        RunningAway,
        Wander,
        Dying
    }

    StateMachine<State> _StateCtrl;

    Task _IdleBehavor;
    Task _RunningAwayBehavior;

    public Ability ThrowDarkFlameAbility;

    protected override void Start()
    {
        base.Start();

        // Both behavior trees are built before the state machine enters Idle, so the update
        // methods have a tree to drive.
        Init_IdleBehavior();
        Init_RunningAwayBehavior();

        _StateCtrl = StateMachine<State>.Initialize(this);
        _StateCtrl.ChangeState(State.Idle);
    }

    public override bool IsDieing()
    {
        return _StateCtrl.State == State.Dying;
    }

    public override void Death(object source)
    {
        base.Death(source);
        // The base death handling runs first, and then the state change starts Dying_Enter.
        _StateCtrl.ChangeState(State.Dying);
    }

    Task ThrowDarkFlame()
    {

        // The same ability behavior object is reused on every pass, so it is reset right before it
        // runs. It runs only when CanPerformAbility returns true.
        return new Sequencer(
            new IfTrue(() => ThrowDarkFlameAbility.CanPerformAbility())
            {
                TrueTask = new Sequencer(
                    new PerformAction(() => ThrowDarkFlameAbility.AbilityBehavior.Reset()),
                    ThrowDarkFlameAbility.AbilityBehavior
                )
            }
        );
    }

    void Init_IdleBehavior()
    {
        _IdleBehavor = new Repeater(
                                    UniversalBehavior,

                                    ThrowDarkFlame(),
                                    new InRadius(_CurrentTile, WorldBlackBoard.PlayerTile, 2)
                                    {
                                        TrueTask = new PerformAction(() => _StateCtrl.ChangeState(State.RunningAway)),
                                        FalseTask = WanderBehavior
                                    })
                        { repeatForever = true, endOnFailure = false };
    }

    void Idle_Update()
    {
        _IdleBehavor.Update();
    }

    void Init_RunningAwayBehavior()
    {
        // The loop is set to repeat forever without ending on failure, so fleeing continues until
        // the second child switches back to Idle.
        _RunningAwayBehavior = new Repeater()
        {
            repeatForever = true,
            endOnFailure = false,
            children = new List<Task>()
            {
                new AvoidPlayerAction(this, WorldBlackBoard.PlayerTile, Speed),
                new PerformAction(() => _StateCtrl.ChangeState(State.Idle))
            }
        };
    }

    void RunningAway_Update()
    {
        _RunningAwayBehavior.Update();
    }

    IEnumerator Dying_Enter()
    {
        yield return DeathSequence();
    }

}
