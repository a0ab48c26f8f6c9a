/// <summary>
/// Heals half of max health scaled by potency and rounded up when started: max 7 at potency 1 heals
/// ceil(3.5) = 4.
/// </summary>
public class WateredDownHealingPotionStatus : PotionStatus {
    private float _HealPercentage = 0.5f;
    
    protected override void StartStatusEffect(){
        base.StartStatusEffect();

        int max = Actor.HealthCtrl.HealthPoints.max;

        Actor.HealthCtrl.HealDamage(UnityEngine.Mathf.CeilToInt( max * _HealPercentage * PotencyMultiplier), this, display: true);
    }

    protected override EffectFactory.Effect GetStartStatusEffect(){
        return Singleton<EffectFactory>.Instance.Recovery_OnProc;
	}
}
