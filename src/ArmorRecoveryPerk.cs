/*
 * Builds up a fraction of armor on each floor reached and grants armor whenever the running total
 * hits one, keeping the remainder for later floors.
 */
using UnityEngine;

public class ArmorRecoveryPerk : PerkBase {
    public float ArmorRecoveryPerFloor = .2f;
    public int ArmorAcquireAmount = 1;

    float _RecoveryAmount;

    float RecoveredAmount {
        get {
            return this._RecoveryAmount;
        }
        set {
            this._RecoveryAmount = value;

            // Subtracting through the property runs this setter again, so a total of 2 or more
            // grants armor again. Example: 0.5 per floor gives 0.5 and then 1.0, which grants
            // ArmorAcquireAmount and leaves 0.
            if (this._RecoveryAmount >= 1) {
                GameInfo.Player.HealthCtrl.GainArmor(this.ArmorAcquireAmount);
                RecoveredAmount -= 1f;
            }
        }
    }

    public override bool OnFloorReached(FloorInfo floor) {
        RecoveredAmount += this.ArmorRecoveryPerFloor;
        return true;
    }
}
