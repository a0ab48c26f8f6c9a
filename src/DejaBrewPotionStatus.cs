/// <summary>
/// Rewinds the current floor through MasterGameStateController right after the shared potion
/// start-up runs.
/// </summary>
public class DejaBrewPotionStatus : PotionStatus
{
    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();
        Singleton<MasterGameStateController>.Instance.RewindFloor();
    }
}
