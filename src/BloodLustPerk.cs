/*
 * Raises damage dealt and damage taken for each enemy slain on a floor, up to Max. Each kill steps
 * through the buff and debuff entries and the enrage visual. Completing the floor resets all of
 * it.
 */
using System.Linq;
using UnityEngine;

public class BloodLustPerk : PerkBase {
    public int ExtraDamageDonePerSlain = 1;
    public int ExtraDamageTakenPerSlain = 1;
    public int Max = 3;

    public BuffData[] BuffData;
    public BuffData[] DebuffData;

    BuffData _currentBuff;
    BuffData _currentDebuff;

    int _EnemiesSlainOnFloor = 0;

    int EnemiesSlainOnFloor {
        get {
            return this._EnemiesSlainOnFloor;
        }
        set {
            // Clamps the count to 0..Max and recomputes both modifiers. Example: with Max 3 and 1
            // per slain, a fourth kill keeps the count and both modifiers at 3.
            this._EnemiesSlainOnFloor = Mathf.Max(0, Mathf.Min(this.Max, value));
            DamageModifier = this._EnemiesSlainOnFloor * this.ExtraDamageDonePerSlain;
            ValunerablityDamageModifier = this._EnemiesSlainOnFloor * this.ExtraDamageTakenPerSlain;
        }
    }

    public override bool OnFloorCompleted(FloorInfo floor) {
        Player.EnrageVisualCtrl.EndEnrage(this);
        this.EnemiesSlainOnFloor = 0;
        this.EndBuffs();
        return true;
    }

    void StartBuffs(int level) {
        var isPartial = level != 0;

        if (level < this.BuffData.Length) {
            this.EndBuff(this._currentBuff, isPartial);
            this._currentBuff = this.BuffData[level];
            this.StartBuff(this._currentBuff, isPartial);
        }
        if (level < this.DebuffData.Length) {
            this.EndBuff(this._currentDebuff, isPartial);
            this._currentDebuff = this.DebuffData[level];
            this.StartBuff(this._currentDebuff, isPartial);
        }
    }

    void EndBuffs() {
        this.EndBuff(this._currentBuff, false);
        this.EndBuff(this._currentDebuff, false);
    }

    public override bool OnEnemyDefeated(IGridActor actor) {
        // Uses the count from before this kill. The first kill starts entry 0 as a full buff, and
        // later kills swap in entries 1, 2 and so on as partial. A level past the end of an array
        // leaves that array's current entry in place.
        StartBuffs(this.EnemiesSlainOnFloor);
        this.EnemiesSlainOnFloor++;
        Player.EnrageVisualCtrl.SetLevel(this, this.EnemiesSlainOnFloor - 1);

        return true;
    }

    public override bool OnRemoved() {
        Player.EnrageVisualCtrl.EndEnrage(this);
        return false;
    }
}
