/*
 * A grid actor that blocks movement, can't be teleported or knocked back, and lasts a set number
 * of turns. Its state machine starts in Idle and moves to Creeping once the actor occupies a
 * space. Creeping applies a creeping-vines status to that tile, set up from the public fields.
 * Each new turn counts TotalDuration down and calls Death at zero. Death switches to Dying, which
 * plays effects and destroys the object two seconds later.
 */
using System;
using System.Collections;
using MonsterLove.StateMachine;
using UnityEngine;

public class CreepTumor : GridActorController
{
	public int TotalDuration = 5;
	public int CreepDecay = 5;
	public float MaxCreepRadius = 5;
	public int NumberOfCreeps = 2;
	public EffectFactory.Effect DyingEffect;
	StateMachine<States> _StateMachine;

	public enum States
	{
		Idle,
		Creeping,
		Dying,
	}
	public override bool CanBeTeleported
	{
		get { return false; }
	}

	public override bool CanBeKnockedBack
	{
		get { return false; }
	}

	public override bool IsDieing()
	{
		return _StateMachine.IsOrWillBeState(States.Dying);
	}

	public override void Initialize(IOccupiable space, Action<Transform> actorEntrance = null)
	{
		
		// Created before base.Initialize so that IsDieing and Death have a state machine to read;
		// entering Idle plays the emerge sound.
		_StateMachine = StateMachine<States>.Initialize(this);
		_StateMachine.ChangeState(States.Idle);
		base.Initialize(space, actorEntrance);
	}
	

	public override bool BlocksMovement()
	{
		return true;
	}

	public override void Death(object source)
	{
		base.Death(source);
		_StateMachine.ChangeState(States.Dying);
	}

	protected override void OnNewTurn(int turnNumber)
	{
		base.OnNewTurn(turnNumber);
		if (!IsDieing())
		{
			// TotalDuration is decremented in place, so with the default 5 the tumor dies on the
			// fifth new turn, and Creeping_Enter passes whatever value remains as the status
			// duration.
			TotalDuration--;
			if (TotalDuration <= 0)
			{
				Death(null);
			}
		}
	}

	void Idle_Enter()
	{
		AudioHelper.PlaySfx(GameInfo.SfxLibrary.VinesEmerge);
	}

	void Idle_Exit()
	{
		
	}
	void Idle_Update()
	{
		if (DominateSpace != null)
		{
			// Creeping starts only after the actor has a dominating space, because Creeping_Enter
			// reads that space as its origin tile.
			_StateMachine.ChangeState(States.Creeping); 
		}
	}
	
	void Creeping_Enter()
	{
		// The cast assumes the occupied space is a TileBase.
		var tile = (TileBase)DominateSpace;
		var status = tile.ApplyTileStatus<CreepingVinesTileStatus>(this, StatusDurationType.Turns, TotalDuration);
		status.DurationDecayPerpCreep = CreepDecay;
		status.Range = MaxCreepRadius;
		status.NumberOfCreeps = NumberOfCreeps;
		status.Orgin = tile;
		status.Root = this;
		status.Step = 0;
	}
	
	IEnumerator Dying_Enter()
	{
		AudioHelper.PlaySfx(GameInfo.SfxLibrary.VinesDeath);
		DominateSpace.Leave(this, true);
		Graphic.gameObject.SetActive(false);
		EffectExtensions.Spawn(DyingEffect, ActorPosition, (Transform)null).AttachTo(this.gameObject);
		// The dying effect is attached to this object, so the wait lets it play before Destroy
		// removes both.
		yield return new WaitForSeconds(2);
		Destroy(gameObject);
	}
}
