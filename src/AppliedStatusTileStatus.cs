/*
 * Turns a tile into a source of actor status T, handed out with this tile status's Source and
 * DurationType for AppliedStatusDuration. Every occupant receives it once when the effect starts,
 * an entering actor receives it when ApplyOnEnter is set, and all occupants receive it again at
 * each new turn when ApplyOnNewTurn is set.
 */
using System;



public abstract class AppliedStatusTileStatus<T> : TileStatus where T : ActorStatus {
	public int AppliedStatusDuration = 3;
	public bool ApplyOnEnter = true;
	public bool ApplyOnNewTurn = true;
	
	public EffectFactory.Effect Effect;

	UnityEngine.GameObject _EffectInstance;

	protected override void StartStatusEffect() {
		_EffectInstance = EffectExtensions.Spawn(Effect, Tile.StandPosition, null);
		base.StartStatusEffect();
		ApplyStatus();
	}

	protected override void StopStatusEffect() {
		if(_EffectInstance != null)
			UnityEngine.Object.Destroy(_EffectInstance);
		base.StopStatusEffect();
	}

	protected override void OnActorEnteredTile(IGridActor actor, TileBase tile) {
		
		if(ApplyOnEnter)
			ApplyStatus(actor);

		base.OnActorEnteredTile(actor, tile);
	}

	protected override void OnNewTurn(int turnNumber) {
		if(ApplyOnNewTurn)
			ApplyStatus();
		base.OnNewTurn(turnNumber);
	}

	protected virtual void ApplyStatus() {
		foreach(IGridActor actor in Tile.OccupiedActors) {
			ApplyStatus(actor);
		}
	}

	protected virtual void ApplyStatus(IGridActor actor) {
		if(actor == null)
			return;

		// Exempt actors, such as those ignoring negative potions, get nothing.
		if(ShouldIgnoreEffect(actor))
			return;
			
		ActorStatusFactory.ApplyStatus<T>(actor, Source, DurationType, AppliedStatusDuration);
	}
}
