/*
 * Gives a growing chance to spawn a health pickup on a random tile when the last living enemy on a
 * floor is defeated. The chance builds across floors until a drop resets it.
 */
using System.Linq;
using UnityEngine;

public class Butcher : PerkBase {
    public float MeatDropRateIncreaseRate = .1f;

    public string ProcText = "YUM";

    public BuffData HigherMeatChanceBuff;

    public GameObject MeatPickup;

    public bool _FloorHasEnemies;
    public float MeatDropChance;

    public override bool OnFloorReached(FloorInfo floor) {
        this._FloorHasEnemies = floor.Enemies.Any();
        return this._FloorHasEnemies;
    }

    public override bool OnEnemyDefeated(IGridActor actor) {
        var floor = actor.Floor;

        // Counts enemies that are neither dying nor the one just defeated, so zero means this kill
        // cleared the floor.
        if (floor.Enemies.Where(e => !e.IsDieing() && e != (ActorBase)actor).Count() == 0) {
            this.StartBuff(HigherMeatChanceBuff, false);
            this.MeatDropChance += this.MeatDropRateIncreaseRate;

            float roll = UnityEngine.Random.Range(0f, 1f);

            Logger.Debug(string.Format("Butcher perk rolled {0} needs {1} to drop meat", roll, 1 - MeatDropChance));
            // Example: a chance of 0.3 needs a roll above 0.7, which is about 30%.
            if (roll > (1 - this.MeatDropChance)) {
                DropMeat(floor);
            }

            return true;
        }

        return false;
    }

    void DropMeat(FloorInfo floor) {
        // On a floor with no tiles this returns before the chance is reset, so the chance keeps
        // growing.
        if (!floor.Tiles.Any()) {
            return;
        }

        this.EndBuff(this.HigherMeatChanceBuff, false);
        this.DisplayScrollingText(this.ProcText);

        var tile = floor.Tiles.ToList().PickRandom();
        Singleton<ActorFactory>.Instance.Spawn(PlacedObjectType.HealthRecovery_Pickup, tile);
        Singleton<EffectFactory>.Instance.Pickup_SpawnEffect.Spawn(tile.StandPosition);

        MeatDropChance = 0f;
    }
}
