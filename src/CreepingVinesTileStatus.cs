/*
 * Grows vines outward from an origin tile. Each vine tile counts down TurnsBetweenCreeps at turn
 * end and then adds a vine to a random neighbour without one, passing on origin, range, root and a
 * creep count one lower but never below 1. When Root is missing or dying, each tile caps its
 * remaining duration by its distance, so the vines die back from the origin outward.
 */
using System;
using System.Linq;
using Assets.Scripts.Utilites;

/// <summary>
/// When applied, creates more creeping vines status more in a area
/// </summary>
public class CreepingVinesTileStatus : TileStatus {
	public int DurationDecayPerpCreep = 0;
	public int TurnsBetweenCreeps = 2;

	private int _NumberOfTimesCreeped = 0;
	
	private int _TurnsTillNextCreep;

	private float _DistanceFromOrgin;
	public TileBase Orgin;
	public float Range;
	public int NumberOfCreeps;
	public CreepTumor Root;
	public int Step;

	public override bool ShouldStopSlide => true;


	protected override EffectFactory.Effect GetTileEffect(){
        return Singleton<EffectFactory>.Instance.TileStatus_CreepingVine;
	}

	/// <summary>
	/// Called when an actor enters this tile
	/// </summary>
	/// <param name="actor"></param>
	/// <param name="tile"></param>
	protected override void OnActorEnteredTile(IGridActor actor, TileBase tile){		
		AudioHelper.PlaySfx(GameInfo.SfxLibrary.VinesCreep);
        base.OnActorEnteredTile(actor, tile);
    }

	protected override void OnEndTurn(int turnNumber) {
		_TurnsTillNextCreep--;

		if(Root == null || Root.IsDieing())
		{
			// Example: a tile at distance 2.4 is capped at 3 while the origin tile is capped at 1,
			// so the countdown below removes the inner tiles first.
			Duration = UnityEngine.Mathf.Min(Duration, (int)_DistanceFromOrgin+1);
		}else if(_TurnsTillNextCreep <= 0){
			TryToCreep();
		}

		base.OnEndTurn(turnNumber);
	}
	
	protected override void StartStatusEffect(){
		// Computed here, not on creation, because the creator assigns Orgin after AddComponent and
		// before Unity calls Start.
		_DistanceFromOrgin = Assets.Scripts.Utilites.TileExtensions.GetDistance(Tile, Orgin);
		_TurnsTillNextCreep = TurnsBetweenCreeps;

		// Vines cannot live on a burning tile, so the new status removes itself without showing
		// its effect.
		if(Tile.HasTileStatus<BurningTileStatus>()){
			RemoveStatus();
			return;
		}else{
			AudioHelper.PlaySfx(GameInfo.SfxLibrary.VinesCreep);
			base.StartStatusEffect();
		}

	}

	protected override void StopStatusEffect(){
		AudioHelper.PlaySfx(GameInfo.SfxLibrary.VinesCreep);
		base.StopStatusEffect();
	}

	void TryToCreep(){

		if(_NumberOfTimesCreeped >= NumberOfCreeps)
			return;

		if(_DistanceFromOrgin >= Range)
			return;

		TileBase targetTile =
			Tile.GetNeighboringTiles()
				.Where(t=>!t.HasTileStatus<CreepingVinesTileStatus>())
				.ToList()
				.PickRandom();

		if(targetTile != null) {

			CreepingVinesTileStatus status = 
				targetTile.ApplyTileStatus<CreepingVinesTileStatus>(
					Source, 
					DurationType, 
					Duration-DurationDecayPerpCreep
				);

			if(status != null){
				status.Orgin = Orgin;
				status.Range = Range;
				// Max keeps each descendant able to creep at least once, so growth ends through
				// Range, a lack of free neighbours or the root dying.
				status.NumberOfCreeps = UnityEngine.Mathf.Max(1, NumberOfCreeps-1);
				status.Root = Root;
				status.Step = Step + 1;
			}
			
			_TurnsTillNextCreep = TurnsBetweenCreeps;
			_NumberOfTimesCreeped++;
		}
	}
}
