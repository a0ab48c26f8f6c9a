/// <summary>
/// Heals the actor every TurnsForEachProc turn ends: the counter rises at each turn end, and at 2
/// it plays the recovery proc effect, heals HealingPerProc times potency truncated, then resets to
/// 0.
/// </summary>
public class RegenPotionStatus : PotionStatus
{
    public float TurnsForEachProc = 2f;
    public int HealingPerProc = 1;

    int turnsSinceLastProc = 0;
    protected override void Instance_OnTurnEndEvent(int turnNumber)
    {
        turnsSinceLastProc++;
        if(turnsSinceLastProc >= TurnsForEachProc)
        {
            PlayProcEffect();
            Actor.HealthCtrl.HealDamage((int)(HealingPerProc * PotencyMultiplier), Source);
            turnsSinceLastProc = 0;
        }

        base.Instance_OnTurnEndEvent(turnNumber);
    }

    void PlayProcEffect()
    {
        Singleton<EffectFactory>.Instance.Recovery_OnProc.Spawn(Actor.ActorPosition);
    }
}
