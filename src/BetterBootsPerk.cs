/*
 * Lets the player ignore a set number of trap effects on each floor. A buff shows this; it starts
 * on every new floor and ends once the allowance is used up. An active trap entered while immunity
 * remains is marked as sprung and counted once, either when the player leaves the tile or, after a
 * short delay, on the next turn. Falling off the world also spends one.
 */
using UnityEngine;
using System.Collections;

public class BetterBootsPerk : PerkBase {
    public int NumberOfTrapsToIgnorePerFloor = 1;

    public override bool ShouldIgnoreTrapEffects {
        get {
            // With the default allowance of 1, the player stays immune until the first trap is
            // counted.
            return this.TrappedSprungOnFloor < this.NumberOfTrapsToIgnorePerFloor;
        }
    }

    public BuffData IgnoreGroundTrapBuffData;

    int TrappedSprungOnFloor = 0;

    bool SprungTrap;

    public override bool OnFloorReached(FloorInfo floor) {
        this.StartBuff(this.IgnoreGroundTrapBuffData, false);
        this.TrappedSprungOnFloor = 0;
        return false;
    }

    public override bool OnPlayerFallingOffWorld() {
        if (this.ShouldIgnoreTrapEffects) {
            this.ProcPerkName();
        }
        // The fall is counted after the check. With the default allowance of one, the first fall
        // shows the perk name, ends the buff and returns false.
        this.TrappedSprungOnFloor++;

        if (!this.ShouldIgnoreTrapEffects) {
            this.EndBuff(this.IgnoreGroundTrapBuffData, false);
        }

        return this.ShouldIgnoreTrapEffects;
    }

    public override bool OnNewTurn(int turnNumber) {
        if (this.SprungTrap) {
            this.SprungTrap = false;
            this.StartCoroutine(this.UpdateImmunity());
        }

        return base.OnNewTurn(turnNumber);
    }

    IEnumerator UpdateImmunity() {
        //Going ot give it some time to process the trap damage before eliminating perk
        yield return new WaitForSeconds(.1f);
        this.TrappedSprungOnFloor++;

        if (!this.ShouldIgnoreTrapEffects) {
            this.EndBuff(this.IgnoreGroundTrapBuffData, false);
        }
    }

    public override bool OnPlayerEnterTile(TileBase tile) {
        if (!this.ShouldIgnoreTrapEffects) {
            return false;
        }

        //If its a trap that is active
        if (tile is Trap) {
            if (!((Trap)tile).IsActive()) {
                return false;
            }

            this.SprungTrap = true;
            this.ProcPerkName();
        }

        return base.OnPlayerEnterTile(tile);
    }

    public override bool OnPlayerLeaveTile(TileBase tile) {
        //Only applies when entering the tile
        if (this.SprungTrap) {
            // The flag is cleared before counting, so whichever of leave-tile or new-turn runs
            // first counts the trap, and the other sees false.
            this.SprungTrap = false;
            TrappedSprungOnFloor++;

            if (!this.ShouldIgnoreTrapEffects) {
                this.EndBuff(this.IgnoreGroundTrapBuffData, false);
            }
        }

        return base.OnPlayerLeaveTile(tile);
    }
}
