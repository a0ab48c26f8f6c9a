/*
 * Re-applies the last potion used through PotionStore instead of running the base start. With no
 * last potion, it shows DUD text over the actor.
 */
using UnityEngine;

public class BackwashPotionStatus : PotionStatus
{
    protected override void StartStatusEffect()
    {
        if (Singleton<PotionStore>.Instance.LastPotionUsed == null)
        {
            ScrollingCombatText.Spawn(Actor.ActorPosition + Actor.DamageNumbersSpawnOffset, "DUD", GameInfo.Instance.DamageNumberScrollDuration);
            return;
        }
        Singleton<PotionStore>.Instance.ApplyPotionEffect(Singleton<PotionStore>.Instance.LastPotionUsed);
    }
}
