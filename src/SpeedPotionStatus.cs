/// <summary>
/// Sets the speed multiplier to 2 times potency, truncated (1.5 gives 3). While the status is
/// active it also halves the time scale and music speed and sets the player's lightning level to 3,
/// and it undoes all three on stop.
/// </summary>
public class SpeedPotionStatus : PotionStatus
{
    public override int ModifiedSpeedMultiplier => (int)(2 * PotencyMultiplier);

    protected override void StartStatusEffect()
    {
        Singleton<TimeScaleController>.Instance.AddTimeScale(this, 0.5f) ;
        Singleton<MusicController>.Instance.SetPlaybackSpeed(.5f);
        Player.LightningEffectCtrl.SetLevel(this, 3);
        base.StartStatusEffect();
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        Singleton<TimeScaleController>.Instance.RemoveTimeScale(this);
        Singleton<MusicController>.Instance.SetPlaybackSpeed(1f);
        Player.LightningEffectCtrl.End(this);
        base.StopStatusEffect(playEffects);
    }
}
