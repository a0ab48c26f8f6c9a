/// <summary>
/// Replaces the floor teleport: when the player steps on, it starts the current Lich boss's final
/// sequence and removes itself, and no teleport happens.
/// </summary>
public class FinalLichBonkPortalTileStatus : FloorPortalTileStatus
{

    protected override void OnActorEnteredTile(IGridActor actor, TileBase tile)
    {
        if (!(actor is GridPlayerController))
            return;

        ((LichBossController)BlockBossController.CurrentBoss).StartFinalLichBonk();

        RemoveStatus();
    }
}
