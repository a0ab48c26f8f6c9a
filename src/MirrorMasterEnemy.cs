/*
 * Enemy with an Idle state and a Dying state, run through the MonsterLove state machine's
 * name-based Idle_Update and Dying_Enter methods. Each Idle pass runs the universal behavior and
 * the protect-ally ability. It strikes if the player is adjacent and it is facing the player, then
 * moves along a path toward the player. A second strike check follows, so it can hit right after
 * closing in.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MirrorMasterEnemy : GridEnemyController
{
    public enum State
    {
        Idle,
        Dying
    }

    StateMachine<State> _StateCtrl;

    public IPortal PairedPortal { get; set; }

    public ProtectAllyAbility _ProtectAbility;
    public Ability MeleeAttack;

    public Transform GemSocket_Up;
    public Transform GemSocket_Down;

    Task _IdleBehavor;

    protected override void Start()
    {
        base.Start();



        // The protect ability's behavior has to exist before Init_IdleBehavior, because Protect
        // reads AbilityBehavior while the tree is being built.
        _ProtectAbility.InitAbilityBehavior();
        Init_IdleBehavior();

        _StateCtrl = StateMachine<State>.Initialize(this);
        _StateCtrl.ChangeState(State.Idle);
    }

    public override bool IsDieing()
    {
        // IsOrWillBeState also reports true while the change into Dying is still in progress.
        return _StateCtrl.IsOrWillBeState(State.Dying);
    }

    public override void Death(object source)
    {
        base.Death(source);
        _StateCtrl.ChangeState(State.Dying);
    }

    Task Protect()
    {
        return new Sequencer
        (
            new PerformAction(() => _ProtectAbility.AbilityBehavior.Reset()),
            _ProtectAbility.AbilityBehavior
        );
    }

    Task Attack()
    {
        return new Sequencer
        (
            new InRadius(_CurrentTile, WorldBlackBoard.PlayerTile, 1)
            {
                TrueTask = new IsFacingTarget(this, WorldBlackBoard.PlayerTile)
                {
                    TrueTask = new Sequencer
                    (
                        new PerformAction(() => MeleeAttack.AbilityBehavior.Reset()),
                        MeleeAttack.AbilityBehavior
                    )
                }
            }
        );
    }

    Task Move()
    {
        return new MoveAlongPath(this, WorldBlackBoard.PlayerTile, Speed);
    }

    void Init_IdleBehavior()
    {
        _IdleBehavor = new Repeater
        (
            UniversalBehavior,
             Protect(),
             Attack(),
             Move(),
             Attack()
        ) { repeatForever = true, endOnFailure = false };
    }

    void Idle_Update()
    {
        _IdleBehavor.Update();
    }

    IEnumerator Dying_Enter()
    {
        // The protect ability is switched off before the death sequence plays.
        _ProtectAbility.Deactivate();
        yield return DeathSequence();
    }
}
