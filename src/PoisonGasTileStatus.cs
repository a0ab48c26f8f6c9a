/// <summary>
/// Poisons a tile: each occupant not exempt by ShouldIgnoreEffect takes DamagePerTurn poison damage
/// at every new turn, and once at start when TriggerOnApply is set. It never stops a slide.
/// </summary>
public class PoisonGasTileStatus : TileStatus {
	public bool TriggerOnApply = true;
	public int DamagePerTurn = 1;

	public override bool ShouldStopSlide => false;

	public UnityEngine.Color color;

	protected override void OnNewTurn(int turnNumber) {
		TriggerPoison();
		base.OnNewTurn(turnNumber);
	}

	protected override EffectFactory.Effect GetTileEffect() {
		return Singleton<EffectFactory>.Instance.PoisonCloundsEffect;
	}


	private void TriggerPoison(){
		foreach(IGridActor actor in new System.Collections.Generic.List<IGridActor>(Tile.OccupiedActors)){
			if(ShouldIgnoreEffect(actor))
				continue;
			StartCoroutine(actor.ApplyDamage(DamagePerTurn, gameObject, Direction.None, DamageType.Poison));
		}
	}

	protected override void StartStatusEffect() {
		base.StartStatusEffect();
		_Effect.SetColor(color);

		if(TriggerOnApply)
			TriggerPoison();
	}

}
