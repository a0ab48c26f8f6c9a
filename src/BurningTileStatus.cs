/*
 * Makes a tile burn: each new turn it damages the occupants and then spreads to neighbouring tiles
 * that carry creeping vines, which the new fire clears. All burning tiles share one looping fire
 * sound through a static list, faded in when the first one starts and faded out when the last one
 * is destroyed.
 */
using System.Collections.Generic;
using System.Linq;

public class BurningTileStatus : TileStatus {

	public UnityEngine.Color color;

	public override bool ShouldStopSlide { get { return true; } }

	protected static List<BurningTileStatus> _BurningStatuses = new List<BurningTileStatus>(); 
	protected static UnityEngine.AudioSource _BurningSfx;

	public int DamagePerTurn = 1;
	
	protected override void OnNewTurn(int turnNumber) {
		TriggerBurn();
		TryToSpread();
		base.OnNewTurn(turnNumber);
	}


	private void TriggerBurn(){

		// Iterates a copy, so changes to OccupiedActors during the loop cannot break the
		// enumeration.
		foreach(IGridActor actor in new List<IGridActor>(Tile.OccupiedActors)){
			
			if(actor.OccupiedSpaces.Contains(Tile) && !ShouldIgnoreEffect(actor)){

		    	StartCoroutine(actor.ApplyDamage(DamagePerTurn, gameObject, Direction.None, DamageType.Burn));
		    	
			}

		}

	}

	protected override void StartStatusEffect() {
		base.StartStatusEffect();
		_Effect.SetColor(color);

		CreepingVinesTileStatus cv;
		if(Tile.TryToGetTileStatus(out cv)){
			cv.RemoveStatus();
		}

		// Starts the shared sound only when none is playing and no other burning tile is
		// registered.
		if(_BurningSfx == null && !_BurningStatuses.Any()){
			_BurningSfx = AudioHelper.FadeIn( GameInfo.SfxLibrary.FireBurning, 0.2f );
		}

		_BurningStatuses.AddIfUnique(this);
	}

	public override void OnDestroy(){
		_BurningStatuses.SafeRemove(this);

		if(!_BurningStatuses.Any()){
			AudioHelper.FadeOut(_BurningSfx, 0.2f);

			_BurningSfx = null;
		}

		base.OnDestroy();
	}

	private void TryToSpread(){
		foreach(TileBase tile in Tile.GetNeighboringTiles()){

			CreepingVinesTileStatus vines;
			if(tile.TryToGetTileStatus(out vines)){
				// Passes this fire's starting duration and colour on; the new fire's
				// StartStatusEffect then removes the vines.
				tile.ApplyTileStatus<BurningTileStatus>(Source, DurationType, StartingDuration).color = this.color;
			}

		}
	}

	protected override EffectFactory.Effect GetTileEffect() {
		return Singleton<EffectFactory>.Instance.BurningIdleEffect;
	}
}
