/*
 * Floor plans and their pairings with enemy squads. A few room layouts, each a grid of normal
 * tiles with gaps, the player's spawn and two enemy spawns, the first four with a pressure plate and
 * three traps, where the seed adds the random exit and key the plan asks for; every layout is
 * reachable by sliding (FloorPlan.IsValid), from the spawn and from every tile a slide can reach,
 * with its blockers up or down and its breakaway tiles whole or fallen. One pairing per squad, the
 * layouts taken in turn, allowed in every cellblock at difficulty tier 1, its hard-mode squad its own
 * squad and the next one together; a boss room per boss; the stockpile floor of pickups; and the hub
 * floor with its exits and placed objects.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Floors
{
    public const int Tier = 1;

    const string SwitchId = "plate";

    static readonly Dictionary<char, TrapTileType> Traps = new Dictionary<char, TrapTileType>
    {
        { 'S', TrapTileType.SpikeToggle }, { 'B', TrapTileType.BlockerToggle }, { 'G', TrapTileType.GasTrap }, { 'F', TrapTileType.Breakaway },
    };

    /// <summary>
    /// The room layouts, a string per row: '.' a normal tile, '#' a gap, 'P' the player's spawn,
    /// 'E' an enemy spawn; 'h', 'a' and 'p' a health, armour and potion pickup; 'o' one of a pair of portals;
    /// 'd' the perk deposit station; 'S' a spike trap, 'B' a blocker, 'G' a gas trap and 'F' a breakaway
    /// tile, each up at the start, and 'W' a pressure plate that toggles them (all on one switch id).
    /// Each trap kind stands in three of the first four rooms, so every cellblock's three rooms meet it.
    /// </summary>
    static readonly string[][] Layouts =
    {
        new[] { "P.B.G", ".W...", "S.E.#", "#....", "#E..." },
        new[] { "S.P.W", ".#...", "#.G##", "..#F.", "E...E" },
        new[] { "#P...#", "..W..S", "..##..", "..##.F", "E.....", "#..B.E" },
        new[] { "P.F#...", "......B", "WE#..E.", "#...G..", "....#.." },
        new[] { "#.P.#", "#...#", "o#...", "..E..", "...#o", "#...#", "#.E.#" },
    };

    public static void Create(BootScene scene, GameData data)
    {
        var plans = new List<FloorPlan>();
        for (int i = 0; i < Layouts.Length; i++)
            plans.Add(Plan("Room " + (i + 1), FloorType.Normal, null, Layouts[i]));

        for (int i = 0; i < data.Squads.Count; i++)
        {
            var pairing = Pairing("Floor " + (i + 1), plans[i % plans.Count], data.Squads[i]);
            pairing.HardModeEnemySquad = BootScene.Asset<EnemySquad>("Hard Squad " + (i + 1));
            pairing.HardModeEnemySquad.Collection.AddRange(data.Squads[i].Collection);
            pairing.HardModeEnemySquad.Collection.AddRange(data.Squads[(i + 1) % data.Squads.Count].Collection);
            pairing.AllowedInTutorialBlocks = true;
            pairing.AllowedInIronBlocks = true;
            pairing.AllowedInMadBlocks = true;
            pairing.AllowedInVoidBlocks = true;
            data.FloorPairings.Add(pairing);
        }

        foreach (var boss in data.Bosses)
            Pairing(boss.Name + " Floor", Plan(boss.Name + " Floor", FloorType.EndBlockBoss, boss, BossRoom), null);
        foreach (var boss in data.Bosses)
            Enemies.BossFloor(BossFloor(data, boss.Name).FloorPlan);

        // The Warden leaves a portal to the Lich's floor.
        var warden = data.Bosses.Find(b => b.Name == "Warden").Asset.GetComponent<WardenBossController>();
        warden.LichFloorPlan = BossFloor(data, "Lich");

        s_Stockpile = Pairing("Stockpile", Plan("Stockpile", FloorType.Normal, null, StockpileRoom), null);
        s_Stockpile.FloorPlan.SpawnRandomKey = false;
        // Not flipped, so the deposit station stays where the layout puts it.
        s_Stockpile.FloorPlan.CanFlipRows = false;
        s_Stockpile.FloorPlan.CanFlipColumns = false;
        s_Stockpile.FloorPlan.CanSwapRowsAndColumns = false;

        data.HubFloor = Pairing("Holding Blocks", Plan("Holding Blocks", FloorType.Normal, null, Hub), null);
        data.HubFloor.FloorPlan.SpawnRandomExit = false;
        data.HubFloor.FloorPlan.SpawnRandomKey = false;
        HubExits(data.HubFloor.FloorPlan);
    }

    /// <summary>
    /// The pairing made for the named boss's floor.
    /// </summary>
    public static FloorPairingData BossFloor(GameData data, string boss)
    {
        return s_BossFloors[boss];
    }

    /// <summary>
    /// The hub's tile where the perk vendor stands (PlacedObjectType.GameObject): its
    /// PlacedGameObject is the vendor's prefab.
    /// </summary>
    public static TileSeedInfo HubVendorTile(GameData data)
    {
        return data.HubFloor.FloorPlan.TileData[1 * 7 + 3];
    }

    /// <summary>
    /// A boss's room: 5 x 5 with its corners and middle open, the player's spawn in the middle of
    /// the near edge.
    /// </summary>
    static readonly string[] BossRoom = { "#...#", ".....", "..#..", ".....", "#.P.#" };

    /// <summary>
    /// The stockpile floor that the cellblock entered from the hub may open with: a health, an
    /// armour and a potion pickup, the perk deposit station off the spawn's lanes (the hub's is gone
    /// before a perk can be held: every way into the hub clears the run's perks), and the random exit.
    /// </summary>
    public static FloorPairingData Stockpile(GameData data)
    {
        return s_Stockpile;
    }

    static FloorPairingData s_Stockpile;

    static readonly string[] StockpileRoom = { "#.h.#", ".....", "a.#.p", "...d.", "#.P.." };

    static readonly Dictionary<string, FloorPairingData> s_BossFloors = new Dictionary<string, FloorPairingData>();

    /// <summary>
    /// The Holding Blocks: 7 x 7, the player's spawn in the middle; 'X' marks the exits and 'O'
    /// the placed objects, both set by HubExits, '#' the gaps.
    /// </summary>
    static readonly string[] Hub = { "X...#.X", "...O...", ".O...O.", "X..P..X", ".O...O.", "..O.O..", "#..X..X" };

    /// <summary>
    /// The hub's exits and placed objects. From the spawn in the middle one straight slide leads to
    /// the Iron Blocks entrance, the hard-mode entrance and the character selection; the credits
    /// sit in the corner past the hard-mode entrance, the Mad and Void Blocks entrances in the far
    /// corners. The perk vendor stands in the way to the far side, the other objects off those
    /// lanes: the two books (the perk book also on the tile above it), the deposit and withdraw
    /// stations, the leaderboard statue and the caged prisoner. The hub is not flipped, so the lanes
    /// stay clear. Off those lanes most slides run onto an open exit; the gaps at 0,4 and 6,0 stop
    /// slides along the far edge at 0,3, above the vendor, and 0,5, and along the near edge at 6,1,
    /// so that while the Void Blocks and hard-mode entrances are shut, slides from every stop in
    /// the hub lead back to the vendor.
    /// </summary>
    static void HubExits(FloorPlan plan)
    {
        HubExit(plan, 3, 0, ExitType.CellBlockEntrance, CellBlockType.IronBlocks);
        HubExit(plan, 3, 6, ExitType.HardModeCellBlockEntrance, CellBlockType.IronBlocks);
        HubExit(plan, 6, 3, ExitType.CharacterSelection, CellBlockType.None);
        HubExit(plan, 6, 6, ExitType.Credits, CellBlockType.None);
        HubExit(plan, 0, 0, ExitType.CellBlockEntrance, CellBlockType.MadBlocks);
        HubExit(plan, 0, 6, ExitType.CellBlockEntrance, CellBlockType.VoidBlocks);
        HubObject(plan, 1, 3, PlacedObjectType.GameObject);
        HubObject(plan, 2, 1, PlacedObjectType.PerkLookup);
        HubObject(plan, 2, 5, PlacedObjectType.PotionLookup);
        HubObject(plan, 4, 1, PlacedObjectType.PerkDeposit);
        HubObject(plan, 4, 5, PlacedObjectType.PerkWithdrawl);
        HubObject(plan, 5, 2, PlacedObjectType.StreakLeaderboard);
        HubObject(plan, 5, 4, PlacedObjectType.CagedPrisoner);
        plan.CanFlipRows = false;
        plan.CanFlipColumns = false;
        plan.CanSwapRowsAndColumns = false;
    }

    static void HubExit(FloorPlan plan, int row, int column, ExitType type, CellBlockType target)
    {
        var tile = plan.TileData[row * plan.Columns + column];
        tile.Type = TileSeedType.EXIT;
        tile.ExitArguments.ExitType = type;
        tile.ExitArguments.CellBlockTarget = target;
    }

    static void HubObject(FloorPlan plan, int row, int column, PlacedObjectType type)
    {
        plan.TileData[row * plan.Columns + column].PlacedObjectType = type;
    }

    static FloorPlan Plan(string name, FloorType type, BlockBossData boss, string[] layout)
    {
        var plan = BootScene.Asset<FloorPlan>(name);
        plan.Enabled = true;
        plan.FloorType = type;
        plan.EndBlockBossData = boss;
        plan.SpawnRandomExit = type == FloorType.Normal;
        plan.SpawnRandomKey = type == FloorType.Normal;
        plan.Rows = layout.Length;
        plan.Columns = layout[0].Length;
        plan.TileData = new TileSeedInfo[plan.Rows * plan.Columns];
        for (int i = 0; i < plan.TileData.Length; i++)
        {
            var tile = plan.TileData[i] = Engine.FillSerializedDefaults(new TileSeedInfo());
            tile.Enabled = true;
            var letter = layout[i / plan.Columns][i % plan.Columns];
            switch (letter)
            {
                case '#':
                    tile.Type = TileSeedType.EMPTY;
                    break;
                case 'P':
                    tile.Type = TileSeedType.PLAYER_SPAWN;
                    break;
                case 'E':
                    tile.Type = TileSeedType.ENEMY_SPAWN;
                    break;
                case 'h':
                    tile.Type = TileSeedType.NORMAL;
                    tile.PlacedObjectType = PlacedObjectType.HealthRecovery_Pickup;
                    break;
                case 'a':
                    tile.Type = TileSeedType.NORMAL;
                    tile.PlacedObjectType = PlacedObjectType.Armor_Pickup;
                    break;
                case 'p':
                    tile.Type = TileSeedType.NORMAL;
                    tile.PlacedObjectType = PlacedObjectType.Potion_Pickup;
                    break;
                case 'd':
                    tile.Type = TileSeedType.NORMAL;
                    tile.PlacedObjectType = PlacedObjectType.PerkDeposit;
                    break;
                case 'o':
                    tile.Type = TileSeedType.NORMAL;
                    tile.TileStatusArguments = new TileStatusSeedInfo { TileStatusType = TileStatusTypes.Portal, StatusId = "portal" };
                    break;
                case 'S':
                case 'B':
                case 'G':
                case 'F':
                    tile.Type = TileSeedType.TRAP;
                    tile.TrapArguments = new TrapSeedInfo { TrapType = Traps[letter], SwitchTagId = SwitchId, StartingState = true };
                    break;
                case 'W':
                    tile.Type = TileSeedType.SWITCH;
                    tile.SwitchArguments = new SwitchSeedInfo { SwitchType = SwitchType.PressurePlate, SwitchId = SwitchId };
                    break;
                default:
                    tile.Type = TileSeedType.NORMAL;
                    break;
            }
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
