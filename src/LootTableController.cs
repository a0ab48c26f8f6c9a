/*
 * Decides when enemy deaths drop loot and which loot drops. Points build up from each defeated
 * actor's LootSpawnPointValue and from each cleared floor, both scaled by the perk store's drop
 * rate modifier. Once the points pass a minimum, a roll may spawn loot, which resets the points
 * and picks an entry by weight.
 */
using UnityEngine;
using System;
using System.Linq;


public class LootTableController : Singleton<LootTableController> {
    [Serializable]
    public class LootEntry {
        public PickupItemType PickupType;

        [Range(0, 100)]
        public float DropWeight;

        public int LastDroppedTurn;
        public float Culmitive;
    }

    [Header("Drop Rates")]
    [Range(1, 100)]
    public float MinLootSpawnPoints = 5f;
    [Range(1, 100)]
    public float MaxLootSpawnPoints = 10f;
    public float LootSpawnPointsGainedPerFloor = 2f;

    public LootEntry[] PossibleLoot;

    public float DropRateModifer {
        get {
            return Singleton<PerkStore>.Instance.DropRateModifier;
        }
    }

    public float _TotalCumulative;
    public float _LootSpawnPoints;

    void Awake() {
        this.RebuildLootWeightTables();
        // Subscribing here requires FloorController's instance to be reachable during Awake.
        Singleton<FloorController>.Instance.OnFloorCleared += this.OnFloorCleared;
    }

    void OnFloorCleared(FloorInfo floor, bool skipped = false) {
        this._LootSpawnPoints += this.LootSpawnPointsGainedPerFloor * DropRateModifer;
    }

    public void SpawnPotion(PotionType potionType) {
        var tile = Singleton<FloorController>.Instance.CurrentFloor.Tiles.Where(t => !t.OccupiedActors.Any()).ToList().PickRandom();
        if (tile != null) {
            Singleton<ActorFactory>.Instance.SpawnPotionPickup(potionType, tile);
        }
    }

    public void TryToSpawnLoot(ActorBase actor) {
        _LootSpawnPoints += actor.LootSpawnPointValue * DropRateModifer;

        if (this.ShouldSpawnLoot()) {
            // Points reset as soon as the roll succeeds, even when the chosen entry is NoItem or
            // no entry is found.
            this._LootSpawnPoints = 0;
            LootEntry entry = GetLootToSpawn();

            if (entry != null) {
                Debug.Log("Spawning Loot:" + entry.PickupType);

                if (entry.PickupType != PickupItemType.NoItem) {
                    GameObject item = GameObject.Instantiate(Singleton<ActorFactory>.Instance.GetPickupData(entry.PickupType).InventoryAsset);
                    item.transform.position = actor.transform.position;

                    var inventoryItem = item.GetComponent<InventoryItem>();
                    // The item is placed at the actor's position and is added only when the actor
                    // has an inventory.
                    if (actor.Inventory != null) {
                        actor.Inventory.Add(inventoryItem);
                    }
                }
            }
        }
    }

    bool ShouldSpawnLoot() {
        if (_LootSpawnPoints < this.MinLootSpawnPoints) {
            return false;
        }

        float pointsOverMinimum = _LootSpawnPoints - this.MinLootSpawnPoints;
        // The chance rises linearly from 0 at Min to 1 at Max. Example: Min 5, Max 10 and 7.5
        // points give 0.5.
        float chanceToSpawn = Mathf.Lerp(0f, 1f, pointsOverMinimum / (this.MaxLootSpawnPoints - this.MinLootSpawnPoints));

        float testValue = UnityEngine.Random.Range(0f, 1f);

        return testValue < chanceToSpawn;
    }

    LootEntry GetLootToSpawn() {
        float roll = UnityEngine.Random.Range(0f, this._TotalCumulative);

        for (int i = 0; i < this.PossibleLoot.Length; i++) {
            // Example: weights 10 and 30 give cumulatives 10 and 40, and a roll of 25 picks the
            // second. A zero-weight entry shares the previous cumulative and is never picked, and
            // an empty table returns null.
            if (this.PossibleLoot[i].Culmitive > roll) {
                return this.PossibleLoot[i];
            }
        }

        return null;
    }

    void RebuildLootWeightTables() {
        this._TotalCumulative = 0f;
        foreach (var table in PossibleLoot) {
            this._TotalCumulative += table.DropWeight;
            table.Culmitive = this._TotalCumulative;
        }
    }

    public void Reset() {
        this._LootSpawnPoints = 0;
        // Rebuilds the cumulatives so edited DropWeight values take effect.
        this.RebuildLootWeightTables();
    }
}
