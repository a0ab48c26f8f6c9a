/*
 * Base for effects attached to a tile's GameObject. Start finds the TileBase, subscribes to turn
 * start, turn end, tile enter and tile leave, and spawns the visual unless DisableVisual is set;
 * subclasses work by overriding these callbacks. With a Turns duration the status counts down at
 * each turn end and removes itself. RemoveStatus and OnDestroy unsubscribe and fizzle the visual.
 */
using System.Linq;
using UnityEngine;

public abstract class TileStatus : MonoBehaviour {
	public TileStatusSeedInfo SeedInfo;
	public StatusDurationType DurationType;
	public int Duration = 1;
	public object Source;
	public TileBase Tile;
	public int StartingDuration;
	public bool DisableVisual;

	protected GameObject _Effect;
	public virtual bool ShouldHaultTurn => false;
	public virtual bool ShouldStopSlide {get; set;}
	public virtual bool ShouldReCalculateSlide {	get; set; }

	public virtual void Start(){
		Tile = GetComponent<TileBase>();

		Singleton<TurnController>.Instance.OnNewTurnEvent += OnNewTurn;
		Singleton<TurnController>.Instance.OnTurnEndEvent += OnEndTurn;
		Tile.OnActorEnterTile += OnActorEnteredTile;
		Tile.OnActorLeaveTile += OnActorLeaveTile;

		if(!DisableVisual)
			StartStatusEffect();
	}

	protected virtual EffectFactory.Effect GetTileEffect() {
		return null;
	}

	protected virtual void StartStatusEffect(){
		// Uses GetTileEffect, so a subclass that needs only a looping visual overrides that
		// method.
		_Effect = EffectExtensions.Spawn(GetTileEffect(), Tile.StandPosition).AttachTo(Tile.gameObject);
	}

	protected virtual void StopStatusEffect(){
		_Effect.Fizzle(1f);
	}

	protected virtual void SetTileStatusVisable(bool visable){
		if(_Effect != null)
			_Effect.SetActive(visable);
	}

	/// <summary>
	/// Actors flagged ShouldHideTileStatus hide the visual while on the tile, and leaving shows it
	/// again.
	/// </summary>
	protected virtual void OnActorEnteredTile(IGridActor actor, TileBase tile){
		if(actor is ActorBase){
			if(((ActorBase)actor).ShouldHideTileStatus){
				SetTileStatusVisable(false);
			}
		}
	}

	protected virtual void OnActorLeaveTile(IGridActor actor, TileBase tile){
		if(actor is ActorBase){
			if(((ActorBase)actor).ShouldHideTileStatus){
				SetTileStatusVisable(true);
			}
		}
	}

	/// <summary>
	/// True only for a flagged ActorBase when Source is a PotionData in the Negative category; in
	/// every other case the effect applies.
	/// </summary>
	protected bool ShouldIgnoreEffect(IGridActor actor){

		if(actor is ActorBase){
			if(((ActorBase)actor).ShouldIgnoreNegativePotionEffects){
				if(Source is PotionData){
					PotionData potionInfo = (PotionData)Source;
					if(potionInfo != null && potionInfo.Category == PotionCategory.Negative){
						return true;
					}
				}
			}
		}

		return false;
	}

	protected virtual void OnNewTurn(int turnNumber) {
		
	}
	

	protected virtual void OnEndTurn(int turnNumber) {

		if(DurationType != StatusDurationType.Turns)
			return;
		
		// Example: Duration 1 with an actor on the tile reaches 0 and stays; the next turn end
		// takes it to -1 and removes it.
		if(--Duration <= 0){
			if(!Tile.OccupiedActors.Any() ||	// Immediatly remove status if no one is on the tile
					Duration < 0){	// Give the player time to react
				RemoveStatus();
			}
		}
	}

	public void RemoveStatus(){
		Singleton<TurnController>.Instance.OnNewTurnEvent -= OnNewTurn;
		Singleton<TurnController>.Instance.OnTurnEndEvent -= OnEndTurn;
		Tile.OnActorLeaveTile -= OnActorLeaveTile;
		Tile.OnActorEnterTile -= OnActorEnteredTile;
		Destroy(this);
	}

	public virtual void OnDestroy(){
		// Checks for a live TurnController before unsubscribing, because the singleton may be gone
		// when this component is destroyed.
		if(Singleton<TurnController>.Instance != null){
			Singleton<TurnController>.Instance.OnNewTurnEvent -= OnNewTurn;
			Singleton<TurnController>.Instance.OnTurnEndEvent -= OnEndTurn;
		}
		StopStatusEffect();
	}
}
