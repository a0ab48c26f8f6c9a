/*
 * Heals the actor once on start; Unity's int Random.Range excludes the max, so 2 to 4, scaled by
 * potency and truncated.
 */
using UnityEngine;

public class HealingPotionStatus : PotionStatus
{
    int MinHealing = 2;
    int MaxHealing = 5;

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();
        var healAmount = Random.Range(MinHealing, MaxHealing);
        healAmount = (int)(healAmount * PotencyMultiplier);
        Actor.HealthCtrl.HealDamage(healAmount, Source);
    }
}
