/*
 * A melee enemy driven by a two-state machine. In idle, each frame it updates a repeating behavior
 * tree that first runs the shared enemy checks, then faces and lunges at the player when within
 * one tile, and otherwise moves toward the player. Death switches to dieing, whose entry runs the
 * base death sequence.
 */
using System.Collections;
using MonsterLove.StateMachine;

public class Doggo : GridEnemyController
{
	public enum State
	{
		idle,
		dieing,
	}
	StateMachine<State> _StateCtrl;
	
    
	Task _IdleBehavor;
	Task _ClosingInBehavior;
	
	NodeParameter<System.Collections.Generic.Stack<TileBase>> _PathToTarget;
	NodeParameter<TileBase>  _NextTileOnPath;
	Ability _LungAttack;
	
	protected override void Awake()
	{
		base.Awake();
		_CurrentTile = new NodeParameter<TileBase>();
		_PathToTarget = new NodeParameter<System.Collections.Generic.Stack<TileBase>>();
		_NextTileOnPath = new NodeParameter<TileBase>();
		
		// The lookup runs after base.Awake, which builds the shared behaviors before calling its
		// own base.
		_LungAttack = Abilities[typeof(LungAttack)];
	}
	

	protected override void Start()
	{
		base.Start();
		Init_IdleBehavior();
		// The tree is built before the state machine enters idle, because idle_Update updates it
		// every frame.
		_StateCtrl = StateMachine<State>.Initialize(this);
		_StateCtrl.ChangeState(State.idle);
	}
	
	protected override void OnEnterTile(IOccupiable space)
	{
		base.OnEnterTile(space);
	}

	protected override void OnLeaveTile(IOccupiable space)
	{
		base.OnLeaveTile(space);
		// The tile is cleared only when it is the one being left, so leaving some other space
		// keeps the current tile.
		if (_CurrentTile.Value == (TileBase) space)
		{
			_CurrentTile.Value = null;
		}
	}

	public override void Death(object source)
	{
		base.Death(source);
		_StateCtrl.ChangeState(State.dieing);
	}

	public override bool IsDieing()
	{
		return _StateCtrl.IsOrWillBeState(State.dieing);
	}

	Task LungAttack()
	{
		// The ability behavior is reset before each run so the same task instance can execute
		// again on later passes.
		return new Sequencer(
			new PerformAction(()=> { _LungAttack.AbilityBehavior.Reset(); }),
			_LungAttack.AbilityBehavior
		);
	}

	void Init_IdleBehavior()
	{
		
		_IdleBehavor = new Repeater(
			UniversalBehavior,
			new InRadius(_CurrentTile, WorldBlackBoard.PlayerTile, 1)
			{
				TrueTask = new Sequencer(
					new FaceTowardsTarget(this, WorldBlackBoard.Player),
					LungAttack()
				),
				FalseTask = ApprochPlayerMovementBehavior
			}
		){repeatForever = true, endOnFailure = false};
	}

	void idle_Update()
	{
		_IdleBehavor.Update();
	}
	
	IEnumerator dieing_Enter()
	{
		yield return DeathSequence();
	}
}
