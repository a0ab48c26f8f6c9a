/*
 * Sends the player to another floor: when the player enters, the current slide is aborted and
 * MasterGameStateController teleports using FloorPairing. Other actors are ignored, and the armed
 * portal effect stays attached to the tile while the status lives.
 */
using UnityEngine;

public class FloorPortalTileStatus : TileStatus {

	public FloorPairingData FloorPairing;

	protected GameObject SpawnedEffect;

	public override bool ShouldHaultTurn => true;
	public override bool ShouldStopSlide => true;
	public override bool ShouldReCalculateSlide => true;

	protected override void OnActorEnteredTile(IGridActor actor, TileBase tile){
		if(!(actor is GridPlayerController))
			return;

		base.OnActorEnteredTile(actor, tile);

		((GridPlayerController)(actor)).AbortSlide();
		Singleton<MasterGameStateController>.Instance.TeleportToFloor(FloorPairing);
	}

	protected override void StartStatusEffect() {
		
		SpawnedEffect = EffectExtensions.Spawn(Singleton<EffectFactory>.Instance.TileStatus_Portal_Armed, Tile.StandPosition)
			.AttachTo(Tile.gameObject)
			.SetLocalPosition(Vector3.zero);
		base.StartStatusEffect();
	}

	protected override void StopStatusEffect() {
		if(SpawnedEffect != null)
			Destroy(SpawnedEffect);
		base.StopStatusEffect();
	}

}
