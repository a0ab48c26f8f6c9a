/// <summary>
/// Fills a tile with gas that gives each non-exempt occupant ConfusedActorStatus with a duration of
/// 2 at every new turn, and once more at start when TriggerOnApply is set.
/// </summary>
public class ConfusionGasTileStatus : TileStatus {
	public bool TriggerOnApply = true;

	/// <summary>
	/// Slides stop here unless the player is exempt from this gas.
	/// </summary>
	public override bool ShouldStopSlide { get {
		return !ShouldIgnoreEffect(GameInfo.Player); 
	} }

	public UnityEngine.Color color;

	protected override void OnNewTurn(int turnNumber) {
		Trigger();
		base.OnNewTurn(turnNumber);
	}

	protected override EffectFactory.Effect GetTileEffect() {
		return Singleton<EffectFactory>.Instance.TileStatus_Gassy;
	}

	void Trigger(){
		foreach(IGridActor actor in new System.Collections.Generic.List<IGridActor>(Tile.OccupiedActors)){
			if(ShouldIgnoreEffect(actor))
				continue;
			ActorStatusFactory.ApplyStatus<ConfusedActorStatus>(actor, Source, DurationType, 2);
		}
	}

	protected override void StartStatusEffect() {
		base.StartStatusEffect();
		_Effect.SetColor(color);

		if(TriggerOnApply)
			Trigger();
	}
}
