/*
 * Floor plans and their pairings with enemy squads: plain 5 x 5 rooms of normal tiles where the
 * seed places the player, a random exit and a random key; one room per squad, allowed in every
 * cellblock at difficulty tier 1; a boss room per boss; and the hub floor.
 */
using UnityEngine;

public static class Floors
{
    public const int Tier = 1;

    public static void Create(BootScene scene, GameData data)
    {
        for (int i = 0; i < data.Squads.Count; i++)
        {
            var pairing = Pairing("Room " + (i + 1), Plan("Room " + (i + 1), FloorType.Normal, null), data.Squads[i]);
            pairing.AllowedInTutorialBlocks = true;
            pairing.AllowedInIronBlocks = true;
            pairing.AllowedInMadBlocks = true;
            pairing.AllowedInVoidBlocks = true;
            data.FloorPairings.Add(pairing);
        }

        foreach (var boss in data.Bosses)
            Pairing(boss.Name + " Floor", Plan(boss.Name + " Floor", FloorType.EndBlockBoss, boss), null);

        // The Warden leaves a portal to the Lich's floor.
        var warden = data.Bosses.Find(b => b.Name == "Warden").Asset.GetComponent<WardenBossController>();
        warden.LichFloorPlan = BossFloor(data, "Lich");

        data.HubFloor = Pairing("Holding Blocks", Plan("Holding Blocks", FloorType.Normal, null), null);
        data.HubFloor.FloorPlan.SpawnRandomKey = false;
    }

    /// <summary>
    /// The pairing made for the named boss's floor.
    /// </summary>
    public static FloorPairingData BossFloor(GameData data, string boss)
    {
        return s_BossFloors[boss];
    }

    static readonly System.Collections.Generic.Dictionary<string, FloorPairingData> s_BossFloors = new System.Collections.Generic.Dictionary<string, FloorPairingData>();

    static FloorPlan Plan(string name, FloorType type, BlockBossData boss)
    {
        var plan = BootScene.Asset<FloorPlan>(name);
        plan.Enabled = true;
        plan.FloorType = type;
        plan.EndBlockBossData = boss;
        plan.SpawnRandomExit = type == FloorType.Normal;
        plan.SpawnRandomKey = type == FloorType.Normal;
        foreach (var tile in plan.TileData)
        {
            tile.Enabled = true;
            tile.Type = TileSeedType.NORMAL;
        }
        return plan;
    }

    static FloorPairingData Pairing(string name, FloorPlan plan, EnemySquad squad)
    {
        var pairing = BootScene.Asset<FloorPairingData>(name);
        pairing.DifficultyTier = Tier;
        pairing.FloorPlan = plan;
        pairing.EnemySquad = squad;
        if (plan.EndBlockBossData != null)
            s_BossFloors[plan.EndBlockBossData.Name] = pairing;
        return pairing;
    }
}
