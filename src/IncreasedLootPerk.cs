/*
 * Boosts the drop-rate multiplier and starts a buff when acquired, then defers to base
 * acquisition.
 */
using UnityEngine;

public class IncreasedLootPerk : PerkBase
{
    [Range(0, 300)]
    public float DropRateIncreasePercentage = 100f;
    public BuffData BuffData;

    /// <summary>
    /// A percentage of 100 gives 1 + 100/100 = 2, and 300 gives 4.
    /// </summary>
    public override float ModfiedDropRatePercent { get { return 1 + (DropRateIncreasePercentage / 100); } }

    public override bool OnAcquired()
    {
        StartBuff(BuffData, false);

        return base.OnAcquired();
    }
}
