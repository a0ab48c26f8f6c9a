/*
 * Fills every tile within 1.75 of the actor with poison gas on start: each tile gets an impact
 * effect, tinted when the Poison data says so, and a PoisonGasTileStatus from Source lasting
 * GasCloudDuration turns.
 */
using Assets.Scripts.Utilites;

public class PoisonPotionStatus : PotionStatus
{
    int MinDamage = 1;
    int MaxDamage = 1;
    float Radius = 1.75f;
    int GasCloudDuration = 5;

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();

        var damageAmount = UnityEngine.Random.Range(MinDamage, MaxDamage);
        var effectiveness = PotencyMultiplier;

        var potionData = PotionType.Poison.GetAsset();

        var tilesInRadius = ((TileBase)Actor.DominateSpace).GetTilesInRadius(Radius);

        AudioHelper.PlaySfx(Sfx.GasSpray);

        foreach (var tile in tilesInRadius)
        {
            var newPoisonGasEffect = Singleton<EffectFactory>.Instance.PoisonImpact.Spawn(tile.StandPosition);
            if(potionData.OverrideColor)
                 newPoisonGasEffect.SetColor(potionData.Tint);

            // Unlike the confusion cloud, this gas counts down in turns.
            var poisonGas = tile.ApplyTileStatus<PoisonGasTileStatus>(Source, StatusDurationType.Turns, GasCloudDuration);
            poisonGas.color = potionData.Tint;
        }


    }
}
