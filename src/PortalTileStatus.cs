/*
 * Pairs two portal tiles on a floor by matching Id and teleports grid actors between them, using a
 * MonsterLove state machine that binds the State_Enter and State_Update methods by name. A portal
 * starts in LookingForPair and arms once paired. On entry it tells the paired portal to pull the
 * actor over, and both disarm until their re-arm conditions hold. LateUpdate falls back to
 * LookingForPair whenever PairedPortal is null.
 */
using System;
using System.Linq;
using MonsterLove.StateMachine;
using UnityEngine;

public class PortalTileStatus : TileStatus, IPortal {
	GameObject SpawnedEffect;
	IGridActor _TeleportingActor;

	private enum State {
		LookingForPair,
		Armed,
		TeleportingFrom,
		TeleportingTo,
		Disarmed
	}
	StateMachine<State> _StateCtrl;

	/// <summary>
	/// Set only on the destination portal, so that portal stays disarmed until a new turn clears
	/// the flag.
	/// </summary>
	bool UsedThisTurn;


	public string Id {
		get{
			if(SeedInfo == null)
				return "";

			return SeedInfo.StatusId;
		}
	}

	public override bool ShouldReCalculateSlide => _StateCtrl.State == State.Armed;

	protected override void StartStatusEffect(){
		base.StartStatusEffect();
		_StateCtrl = StateMachine<State>.Initialize(this);
		_StateCtrl.ChangeState(State.LookingForPair);
	}

	protected override void OnActorEnteredTile(IGridActor actor, TileBase tile){

		if(_StateCtrl.State != State.Armed)
			return;

		base.OnActorEnteredTile(actor, tile);

		if(actor is GridActorController){
			// The destination starts its TeleportingTo coroutine first; TeleportFrom then fizzles
			// this portal's effect.
			PairedPortal.TeleportTo(actor);
			TeleportFrom(actor);
		}
		
	}

	public void TeleportTo(IGridActor actor){
		_TeleportingActor = actor;
		_StateCtrl.ChangeState(State.TeleportingTo);
	}	

	public void TeleportFrom(IGridActor actor){
		_StateCtrl.ChangeState(State.TeleportingFrom);
	}

	public void CompletedTeleport(){
		_StateCtrl.ChangeState(State.Disarmed);
	}

	protected override void StopStatusEffect() {
		base.StopStatusEffect();
	}

	protected override void OnNewTurn(int turnNumber) {
		base.OnNewTurn(turnNumber);
		UsedThisTurn = false;
	}

	public IPortal PairedPortal{
		get;set;
	}

	void LateUpdate(){
		if(_StateCtrl.State != State.LookingForPair && PairedPortal == null){
			_StateCtrl.ChangeState(State.LookingForPair);
		}
	}

	public bool IsLookingForPair(){
		return _StateCtrl.State == State.LookingForPair;
	}

	public void PairWith(IPortal other){
		PairedPortal = other;
		_StateCtrl.ChangeState(State.Armed);
	}


	void LookingForPair_Update(){

		var portals = Tile.Floor.GetComponentsInChildren<PortalTileStatus>()
			.Where(p=>p.Id.Equals(Id) && p!=this).ToArray();

		if(portals.Any()){
			PairWith(portals[0]);
		}

	}

	void Armed_Enter(){
		if(SpawnedEffect == null){
			SpawnedEffect = EffectExtensions.Spawn(Singleton<EffectFactory>.Instance.TileStatus_Portal_Armed, Tile.StandPosition)
				.AttachTo(Tile.gameObject)
				.SetLocalPosition(Vector3.zero);
		}
	}

	void Armed_Exit(){

	}

	System.Collections.IEnumerator TeleportingTo_Enter(){
		UsedThisTurn = true;

		// Moves the actor onto this tile with its facing kept, and disarms both portals once the
		// move finishes.
		yield return ((GridActorController)_TeleportingActor).TeleportMove(Tile, _TeleportingActor.FacingDirection, true, false);

		PairedPortal.CompletedTeleport();
		CompletedTeleport();

	}

	void TeleportingFrom_Enter(){
		SpawnedEffect.Fizzle(0f);
	}


	void Disarmed_Enter(){
		SpawnedEffect.Fizzle(0f);
	}

	void Disarmed_Update(){
		// The source portal re-arms as soon as the actor has left; the destination must also wait
		// for the next turn.
		if(!UsedThisTurn && !Tile.OccupiedActors.Any()){
			_StateCtrl.ChangeState(State.Armed);
		}
	}

}
