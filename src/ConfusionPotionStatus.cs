/*
 * Bursts a confusion gas cloud when the status starts: every tile within 1.75 of the actor's tile
 * gets a ConfusionGasTileStatus from Source for GasCloudDuration Tile-type units, tinted with the
 * Confusion potion colour, then the potion name floats up as text.
 */
using Assets.Scripts.Utilites;

public class ConfusionPotionStatus : PotionStatus
{
    float Radius = 1.75f;
    int GasCloudDuration = 5;
    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();

        var potionData = PotionType.Confusion.GetAsset();

        var tilesInRadius = ((TileBase)Actor.DominateSpace).GetTilesInRadius(Radius);

        AudioHelper.PlaySfx(Sfx.GasSpray);
        foreach (var tile in tilesInRadius)
        {
            var gas = tile.ApplyTileStatus<ConfusionGasTileStatus>(Source, StatusDurationType.Tile, GasCloudDuration);
            gas.color = potionData.Tint;
        }

        var text = transform.position + potionData.ScrollingTextSpawnOffset;
        ScrollingCombatText.Spawn(text, potionData.Name, 1f, potionData.Tint, DG.Tweening.Ease.OutBack);
    }
}
