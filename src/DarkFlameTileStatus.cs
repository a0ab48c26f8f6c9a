/*
 * Places a one-shot dark flame on a tile, with its own effect and an added LightSource component.
 * When the effect starts or an actor enters, a coroutine checks for occupants; if there are any,
 * it damages the tile by AttackPower on behalf of Source and then removes the status.
 */
using System.Collections;
using System.Linq;

public class DarkFlameTileStatus : TileStatus {
	public int AttackPower = 2;

	UnityEngine.GameObject _SpawnedEffectInstance;
	LightSource _lightSource;
	
	public override bool ShouldStopSlide => true;

	protected override void StartStatusEffect(){
		_SpawnedEffectInstance = EffectExtensions.Spawn(Singleton<EffectFactory>.Instance.TileStatus_DarkFlame, Tile.StandPosition);
		
		_lightSource = gameObject.AddComponent<LightSource>();
		_lightSource.BrightSizeScale = 0.5f;
		_lightSource.DimSizeScale = 0.8f;

		GameInfo.StartChildCoroutine(TryToBurnOccupiedActor());

		base.StartStatusEffect();
	}

	protected override void StopStatusEffect() {
		if(_SpawnedEffectInstance != null)
			UnityEngine.Object.Destroy(_SpawnedEffectInstance);

		// The LightSource was added in StartStatusEffect, so it is removed together with the
		// effect.
		UnityEngine.Object.Destroy(_lightSource);
		
		base.StopStatusEffect();
	}

	protected override void OnActorEnteredTile(IGridActor actor, TileBase tile) {
		base.OnActorEnteredTile(actor, tile);

		GameInfo.StartChildCoroutine(TryToBurnOccupiedActor());
	}

	private IEnumerator TryToBurnOccupiedActor(){
		if(Tile.OccupiedActors.Any()){
			yield return Tile.ApplyDamage(AttackPower, Source);
			RemoveStatus();

		}
	}


	


}
