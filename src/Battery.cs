/*
 * Empowers a slide attack according to how far the player slid. When a slide starts, it traces
 * ahead for an attackable actor. Each tile entered while sliding raises a distance count, and that
 * count picks a level. The slide attack then turns the level into a knockback modifier. A new
 * turn, a finished attack, removal and floor completion all clear the level and end the
 * empowered-slide visual.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Battery : PerkBase {
    [System.Serializable]
    public class Level {
        public int KnockbackPower = 1;
        public int MinDistanceTraveled = 2;
    }

    public Level[] Levels;

    int _Distance;
    bool _GoingToHitEnemy;

    Level _Current;

    bool _Sliding;

    public override bool OnNewTurn(int turnNumber) {
        this.EndEffect();
        this._Distance = 0;
        return false;
    }

    public override bool OnPlayerStartingSlide() {
        if (this.Player.DominateSpace != null) {
            var hits = this.Player.DominateSpace.Trace(this.Player.FacingDirection, true, 100, true);
            // The trace runs from DominateSpace in the facing direction. A level is picked from
            // distance only when the trace finds an attackable actor.
            this._GoingToHitEnemy = hits.HitActors.Any(a => a.CanBeAttacked);
        }
        else {
            this._GoingToHitEnemy = false;
        }

        this._Sliding = true;
        return false;
    }

    public override bool OnPlayerCompletedSlide() {
        this._Distance = 0;
        this._Sliding = false;
        return false;
    }

    public override bool OnPlayerEnterTile(TileBase tile) {
        if (!this._Sliding) {
            return false;
        }
        this._Distance++;
        UpdateMomentumLevel(_Distance);
        return base.OnPlayerEnterTile(tile);
    }

    public override bool OnPlayerSlideAttack(int travelDistance, List<IOccupiable> attackedSpaces) {
        Logger.Debug(string.Format("PERK: {0}, travel distance is {1}", this.GetType().Name, travelDistance));

        if (_Current != null) {
            this.KnockbackModifier = this._Current.KnockbackPower;
        }
        else {
            this.KnockbackModifier = 0;
        }

        this._Distance = 0;
        // This is true only when a level with a positive KnockbackPower was reached during the
        // slide.
        return this.KnockbackModifier > 0;
    }

    public override bool OnPlayerDoneAttacking() {
        this.EndEffect();
        return false;
    }

    public override bool OnRemoved() {
        this.EndEffect();
        return false;
    }

    public override bool OnFloorCompleted(FloorInfo floor) {
        this.EndEffect();
        return false;
    }

    void EndEffect() {
        this._Current = null;
        Player.EmpoweredSlideCtrl.End();
    }

    void UpdateMomentumLevel(int distanceSlid) {
        if (!this._GoingToHitEnemy) {
            return;
        }

        Level level = null;

        int levelIndex = -1;
        for (int i = 0; i < Levels.Length; i++) {
            // Levels must be ordered by ascending MinDistanceTraveled, because the loop keeps the
            // last level reached and stops at the first one too far. Example: minima 2 and 4 with
            // distance 3 give index 0, and distance 1 gives a null level and index -1.
            if (this.Levels[i].MinDistanceTraveled > distanceSlid) {
                break;
            }
            level = this.Levels[i];
            levelIndex = i;
        }

        this._Current = level;
        Player.EmpoweredSlideCtrl.SetLevel(levelIndex);
    }
}
