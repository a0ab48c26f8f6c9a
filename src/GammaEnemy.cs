/*
 * An enemy whose idle state updates a repeating behavior tree each frame. The tree runs the shared
 * enemy checks, then faces and attacks the player when within one tile, and otherwise moves toward
 * the player. Death switches to Dieing, which runs the base death sequence.
 */
using System.Collections;
using MonsterLove.StateMachine;

public class GammaEnemy : GridEnemyController
{
	
	NodeParameter<TileBase> _NextTile = new NodeParameter<TileBase>();

	public enum State
	{
		Idle,
		Dieing,
	}
	StateMachine<State> _StateCtrl;
	
	Ability _LatchOnAttack;


	Task _IdleBehavor;
	Task _PursuingBehavior;

	protected override void Start()
	{
		base.Start();
		_LatchOnAttack = Abilities[typeof(LatchOn)];
		_LatchOnAttack = Abilities[typeof(LungAttack)];
		// Abilities are looked up before the tree is built, because LungeAttack reads
		// _LatchOnAttack's behavior when it constructs the sequencer.
		Init_IdleBehavior();
		_StateCtrl = StateMachine<State>.Initialize(this);
		_StateCtrl.ChangeState(State.Idle);
	}
	
	public override bool IsDieing()
	{
		return _StateCtrl.IsOrWillBeState(State.Dieing);
	}
	
	public override void Death(object source)
	{
		base.Death(source);
		_StateCtrl.ChangeState(State.Dieing);
	}

	/// <summary>
	/// Runs whichever ability _LatchOnAttack holds after Start, resetting it first so the reused
	/// task can run again.
	/// </summary>
	public Task LungeAttack()
	{
		return new Sequencer(
			new PerformAction(()=> { _LatchOnAttack.AbilityBehavior.Reset(); }),
			_LatchOnAttack.AbilityBehavior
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
					LungeAttack()
				),
				FalseTask = ApprochPlayerMovementBehavior
			}
		){repeatForever = true, endOnFailure = false};
	}

	void Idle_Update()
	{
		_IdleBehavor.Update();
	}
	
	IEnumerator Dieing_Enter()
	{
		yield return DeathSequence();
	}
}
