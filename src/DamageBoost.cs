/*
 * On acquisition, sets DamageModifier to DamageBoostAmount and starts the buff held in Data.
 */
using UnityEngine;

public class DamageBoost : PerkBase
{
    public int DamageBoostAmount = 1;

    public override bool OnAcquired()
    {
        DamageModifier = DamageBoostAmount;
        StartBuff(Data.BuffData, false);
        return base.OnAcquired();
    }
}
