/// <summary>
/// Holds the player's enrage visual at level 3 while this potion status lasts, and ends it when the
/// status stops.
/// </summary>
public class AlphaSweatPotionStatus : PotionStatus
{
    protected override void StartStatusEffect()
    {
        Player.EnrageVisualCtrl.SetLevel(this, 3);
        base.StartStatusEffect();
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        Player.EnrageVisualCtrl.EndEnrage(this);
        base.StopStatusEffect(playEffects);
    }
}
