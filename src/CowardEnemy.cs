/*
 * Drives a grid enemy through three states with the MonsterLove state machine. Idle runs a
 * repeating task whose action step switches to RunningAway, and RunningAway runs an
 * avoid-the-player task whose action step switches back to Idle. Death forces Dieing, which plays
 * the death sequence. The state machine finds the Idle_, RunningAway_ and Dieing_ methods by name,
 * so renaming them or the enum members disconnects them. A sweat effect is spawned on entering
 * RunningAway and fizzled on leaving it.
 */
using UnityEngine;
using Assets.Scripts.Utilites;
using System.Collections;
using System.Collections.Generic;
using MonsterLove.StateMachine;


public class CowardEnemy : GridEnemyController
{
    public EffectFactory.Effect SweatEffect;

    GameObject SweatEffectInstance;

    StateMachine<State> _StateCtrl;

    Task _IdleBehavior;
    Task _RunningAwayBehavior;

    protected override void Start()
    {
        base.Start();
        // Both task trees are built before the first ChangeState, because the Update handlers call
        // them without null checks.
        Init_IdleBehavior();
        Init_RunningAwayBehavior();

        _StateCtrl = StateMachine<State>.Initialize(this);
        _StateCtrl.ChangeState(State.Idle);
    }

    public override void Death(object source)
    {
        base.Death(source);
        _StateCtrl.ChangeState(State.Dieing);
    }

    public override bool IsDieing()
    {
        // A pending transition to Dieing also counts, so IsDieing is already true while the change
        // to Dieing is still queued.
        return _StateCtrl.IsOrWillBeState(State.Dieing);
    }

    #region Idle
    void Init_IdleBehavior()
    {
        _IdleBehavior =
            new Repeater(
                    UniversalBehavior,
                    new PerformAction(() =>
                    {
                        _StateCtrl.ChangeState(State.RunningAway);
                    }))
                { repeatForever = true, endOnFailure = false };
    }

    void Idle_Update()
    {
        _IdleBehavior.Update();
    }

    #endregion
    #region RunningAway

    void RunningAway_Enter()
    {
        // Attached to the enemy so it follows the enemy while fleeing; RunningAway_Exit fizzles
        // this same instance.
        SweatEffectInstance = SweatEffect.Spawn(CenterOfMass).AttachTo(gameObject);
    }

    void Init_RunningAwayBehavior()
    {
        _RunningAwayBehavior = new Repeater
        {
            children = new List<Task>()
            {
                new AvoidPlayerAction(this, WorldBlackBoard.PlayerTile),
                new PerformAction(() =>
                {
                    _StateCtrl.ChangeState(State.Idle);
                })
            },
            repeatForever = true,
            endOnFailure = false
        };
    }

    void RunningAway_Update()
    {
        _RunningAwayBehavior.Update();
    }

    void RunningAway_Exit()
    {
        SweatEffectInstance.Fizzle();
    }

    #endregion
    #region Dieing

    IEnumerator Dieing_Enter()
    {
        yield return DeathSequence();
    }

    #endregion
    public enum State
    {
        Idle,
        RunningAway,
        Dieing
    }
}
