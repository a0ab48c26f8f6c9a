/*
 * A ranged enemy that alternates between two states. In Idle it runs the shared enemy checks and
 * throws a spear when the player is in a lane within the throw range, then requests MovingInRange.
 * MovingInRange finds the closest tile in a lane with the player within that range, walks there
 * and switches back to Idle. The queued-behavior interface does nothing, and death switches to
 * Dieing to run the base death sequence.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilites;
using MonsterLove.StateMachine;
using UnityEngine;

public class ImpalerEnemy : GridEnemyController, IQueuedBehaviorActionConsumer
{

	public enum States
	{
		Idle,
		MovingInRange,
		Retreating,
		Dieing,
	}

	

	StateMachine<States> _StateCtrl;
	public ThrowProjectile _ThrowSpearAttack;

	Task                    _IdleBehavor;
	Task                    _MovingInRangeBehavior;
	
	NodeParameter<Stack<TileBase>>     _PathToTarget;
	NodeParameter<TileBase>            _NextTileOnPath;
	
	public bool             WaitingForQueueBehavior { get; set; }

	protected override void Awake()
	{
		base.Awake();
		_PathToTarget = new NodeParameter<Stack<TileBase>>();
		_NextTileOnPath = new NodeParameter<TileBase>();
	}
	

	protected override void Start()
	{
		base.Start();
		// Both trees are built before the state machine starts, because each state's update runs
		// its tree.
		Init_IdleBehavior();
		Init_MovingInRangeBehavior();
		_StateCtrl = StateMachine<States>.Initialize(this);
		_StateCtrl.ChangeState(States.Idle);
	}
	
	protected override void OnEnterTile(IOccupiable space)
	{
		base.OnEnterTile(space);
		// The cast assumes the entered space is a tile.
		_CurrentTile.Value = (TileBase) space;
	}

	protected override void OnLeaveTile(IOccupiable space)
	{
		base.OnLeaveTile(space);
		if (_CurrentTile.Value == (TileBase) space)
		{
			_CurrentTile.Value = null;
		}
	}

	public override void Death(object source)
	{
		base.Death(source);
		_StateCtrl.ChangeState(States.Dieing);
	}

	public IEnumerator PeformQueuedBehavior(BehaviorActionType type)
	{
		// Nothing is queued or performed, and the enemy reports no player interaction for any
		// action type.
		yield break;
	}

	public bool InteractsWithPlayer(BehaviorActionType type)
	{
		return false;
	}
	

	public override bool IsDieing()
	{
		return _StateCtrl.IsOrWillBeState(States.Dieing);
	}

	Task Attack()
	{
		// The enemy faces the player before throwing, and the throw behavior is reset first so the
		// same task instance can run again.
		return new Sequencer(
			new InLane(CurrentSpace, WorldBlackBoard.PlayerSpace, _ThrowSpearAttack.Range, true)
			{
				TrueTask = new Sequencer(
					new FaceTowardsTarget(this, WorldBlackBoard.Player),
					new PerformAction(()=> { _ThrowSpearAttack.AbilityBehavior.Reset(); }),
					_ThrowSpearAttack.AbilityBehavior
				)
			}
		);
	}

	void Init_IdleBehavior()
	{
		// Changing state inside the tree hands control to MovingInRange_Update on the following
		// frames.
		_IdleBehavor = new Repeater(
			UniversalBehavior,
			Attack(),
			new PerformAction(()=>{ _StateCtrl.ChangeState(States.MovingInRange);})
		){repeatForever = true, endOnFailure = false};
	}

	void Idle_Update()
	{
		_IdleBehavor.Update();
	}

	void Init_MovingInRangeBehavior()
	{
		// The lane search writes _TargetTile, and the path move then reads it as its destination.
		_MovingInRangeBehavior = new Repeater()
		{
			children = new List<Task>
			{
				new GetClosestTileInLane(this, WorldBlackBoard.PlayerTile, _TargetTile, _ThrowSpearAttack.Range), 
				new MoveAlongPath(this, _TargetTile, Speed), 
				new PerformAction(()=>{ _StateCtrl.ChangeState(States.Idle);})
			},
			repeatForever=true,
			endOnFailure = false
		};
	}

	void MovingInRange_Update()
	{
		_MovingInRangeBehavior.Update();
	}

	IEnumerator Dieing_Enter()
	{
		yield return DeathSequence();
	}
}
