/*
 * Tests how cellblocks choose floor pairings and how a floor is built from a pairing's plan. The
 * first test boots the game and checks the built floor against its plan, then checks every
 * pairing's plan with SlidesEverywhere, which uses Slides over the plan's flat tile array (index
 * row * Columns + column). The selection tests build their own pairings and blocks with Pairing,
 * Random and Block, hand the pairings to the cellblock singleton through Controller, and call
 * InitializeCellBlock again and again, so a wrong random pick would show up in one of the runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FloorTests
{
    [Fact]
    public void FirstCellblockIsPlannedAndItsFirstFloorIsBuiltFromThePlan()
    {
        var scene = Scene.BootToPlaying();
        var cellBlocks = Singleton<CellBlockController>.Instance;
        var block = cellBlocks.Blocks[cellBlocks.CurrentCellblockIndex];
        // The block's plan gives one calculated pairing per slot, and none of them may be left
        // null.
        Assert.Equal(block.Floors.Count, cellBlocks.CalculatedFloors.Length);
        Assert.All(cellBlocks.CalculatedFloors, Assert.NotNull);

        var floor = Singleton<FloorController>.Instance.CurrentFloor;
        var pairing = cellBlocks.CalculatedFloors[0];
        var plan = pairing.FloorPlan;
        // Only the cell count is compared, so a plan that was built swapped still matches: a 2x3
        // plan built as 3x2 gives 6 cells either way.
        Assert.Equal(plan.Rows * plan.Columns, floor.Grid.Rows * floor.Grid.Columns);
        // EMPTY seeds leave a cell with no tile, so they are left out of the count.
        Assert.Equal(plan.TileData.Count(t => t.Type != TileSeedType.EMPTY), floor.Tiles.Length);
        // Flipped or not, the grid holds every seed of the floor once, each cell where the grid finds it.
        Assert.Equal(new HashSet<TileSeedInfo>(floor.SeedInfo.Floor.Tiles), new HashSet<TileSeedInfo>(floor.Grid.Cells.Select(c => c.TileSeedData)));
        // Every cell must be stored at its own row and column, so looking up a cell by its
        // coordinates gives back that same cell.
        Assert.All(floor.Grid.Cells, c => Assert.Same(c, floor.Grid[c.Row, c.Column]));
        Assert.Same(floor.PlayerSpawnTile, GameInfo.Player.DominateSpace);
        Assert.NotNull(floor.ExitTile);
        Assert.Single(floor.GetComponentsInChildren<KeyPickup>());
        // There must be at least one spawnable tile for each enemy the pairing's squad asks for.
        Assert.True(floor.EnemySpawnableTiles.Count >= pairing.EnemySquad.TotalEnemyCount);
        Assert.Contains(Object.FindObjectsOfType<GridEnemyController>(), e => e.Floor == floor);

        // On every room the cellblocks draw from and the stockpile, the game's own check holds and
        // sliding from the player's spawn, and again from every stop reached, passes every tile.
        Assert.All(scene.Data.FloorPairings.Append(Floors.Stockpile(scene.Data)), p => Assert.True(p.FloorPlan.IsValid() && SlidesEverywhere(p.FloorPlan), p.name));
    }

    /// <summary>
    /// Tells whether sliding along the four lanes, stopping at the grid's edge or before a gap, passes
    /// every tile from the player's spawn and from every stop reached from it, so that no move leaves
    /// the player where the key or the exit can't be reached.
    /// </summary>
    static bool SlidesEverywhere(FloorPlan plan)
    {
        // A full pass must cover this many tiles, one for each seed that is not EMPTY.
        var tiles = plan.TileData.Count(t => t.Type != TileSeedType.EMPTY);
        var (stops, _) = Slides(plan, System.Array.FindIndex(plan.TileData, t => t.Type == TileSeedType.PLAYER_SPAWN));
        // Each stop reached from the spawn must pass every tile by itself. On a plan with 5 tiles,
        // a stop whose slides pass only 4 of them makes the result false.
        return stops.All(s => Slides(plan, s).passed.Count == tiles);
    }

    /// <summary>The stops reached and the tiles passed sliding from the given tile, from every stop reached.</summary>
    static (HashSet<int> stops, HashSet<int> passed) Slides(FloorPlan plan, int from)
    {
        // This is false off the grid and on EMPTY seeds, so a slide ends at the edge or on the
        // last tile before a gap.
        bool Tile(int r, int c) => r >= 0 && r < plan.Rows && c >= 0 && c < plan.Columns && plan.TileData[r * plan.Columns + c].Type != TileSeedType.EMPTY;
        var passed = new HashSet<int> { from };
        var stops = new Queue<int>(new[] { from });
        // seen holds every stop already queued, so no stop is expanded twice, and it is returned
        // as the set of stops.
        var seen = new HashSet<int> { from };
        while (stops.Count > 0)
        {
            var stop = stops.Dequeue();
            foreach (var (dr, dc) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
            {
                // The start is worked out again for each of the four directions. With Columns 3,
                // stop 4 is row 1, column 1.
                int r = stop / plan.Columns, c = stop % plan.Columns;
                while (Tile(r + dr, c + dc))
                {
                    r += dr;
                    c += dc;
                    passed.Add(r * plan.Columns + c);
                }
                // When no tile lies next to the stop in this direction, the slide ends on the stop
                // itself, which is already in seen, so nothing is queued.
                if (seen.Add(r * plan.Columns + c))
                    stops.Enqueue(r * plan.Columns + c);
            }
        }
        return (seen, passed);
    }

    [Fact]
    public void HardModeFloorsSpawnTheirPairingsHardModeSquad()
    {
        var scene = Scene.BootToPlaying();
        var cellBlocks = Singleton<CellBlockController>.Instance;
        var pairing = scene.Data.FloorPairings[0];
        // Each hard squad must be larger than the normal one, so the two floors built below can be
        // told apart.
        Assert.All(scene.Data.FloorPairings, p => Assert.True(p.HardModeEnemySquad.TotalEnemyCount > p.EnemySquad.TotalEnemyCount, p.name));
        // Floor numbers 7 and 8 mark which of the two built floors is being checked.
        foreach (var (hard, number) in new[] { (true, 7), (false, 8) })
        {
            cellBlocks.InitializeCellBlock(cellBlocks.GetFirstCellBlockByType(CellBlockType.IronBlocks), hard);
            GameInfo.StartChildCoroutine(Singleton<FloorController>.Instance.CreateFloor(number, pairing));
            var squad = (hard ? pairing.HardModeEnemySquad : pairing.EnemySquad).ToEnemyDataList().Select(e => e.EnemyType).OrderBy(t => t);
            // Both lists of enemy types are sorted before they are compared, so the order enemies
            // spawn in does not matter.
            Assert.True(Scene.RunUntil(() => Object.FindObjectsOfType<FloorInfo>().Any(f => f.Number == number && f.Enemies.Select(e => e.Metadata.EnemyType).OrderBy(t => t).SequenceEqual(squad)), 10f), "hard mode " + hard);
        }
    }

    [Fact]
    public void RandomSlotsKeepToTierTagsAndBlockAndTheNarrowestPicksFirst()
    {
        Scene.Boot();
        var ice = Pairing(1, "ice");
        var plain = Pairing(1);
        var iceAndLava = Pairing(1, "ice", "lava");
        var tierTwo = Pairing(2);
        var notInIron = Pairing(1, "ice");
        // notInIron has the same tag as ice but is barred from iron blocks, and Block makes every
        // block an IronBlocks one, so ice is the only pairing that fits the second slot.
        notInIron.AllowedInIronBlocks = false;
        var controller = Controller(ice, plain, iceAndLava, tierTwo, notInIron);

        // The first slot matches everything of tier 1; the second only "ice" without "lava".
        var block = Block(Random(1, null, null), Random(1, "Ice", "Lava"), Random(2, null, null));
        for (int i = 0; i < 20; i++)
        {
            controller.InitializeCellBlock(block, false);
            Assert.Same(ice, controller.CalculatedFloors[1]);
            Assert.Same(tierTwo, controller.CalculatedFloors[2]);
            // The narrower second slot picks first and takes ice, and tierTwo and notInIron do not
            // fit, so the first slot is left with plain or iceAndLava.
            Assert.Contains(controller.CalculatedFloors[0], new[] { plain, iceAndLava });
        }
    }

    [Fact]
    public void AuthoredSlotsStayAndRandomSlotsRepeatNoPairingOrPlan()
    {
        Scene.Boot();
        var authored = Pairing(1);
        var a = Pairing(1);
        var b = Pairing(1);
        var sharesPlanWithB = Pairing(1);
        // Two pairings now share one plan, so a repeated plan could happen without any pairing
        // being repeated.
        sharesPlanWithB.FloorPlan = b.FloorPlan;
        var c = Pairing(1);
        var controller = Controller(authored, a, b, sharesPlanWithB, c);

        var authoredSlot = Engine.FillSerializedDefaults(new SeedData { FloorPairingType = FloorSeedDataType.Authored, AuthoredFloorPairing = authored });
        var block = Block(Random(1, null, null), authoredSlot, Random(1, null, null), Random(1, null, null));
        for (int i = 0; i < 20; i++)
        {
            controller.InitializeCellBlock(block, false);
            Assert.Same(authored, controller.CalculatedFloors[1]);
            // Three random slots draw from a, b, sharesPlanWithB and c without repeating a plan,
            // so b and sharesPlanWithB never both appear. That leaves four distinct pairings and
            // four distinct plans.
            Assert.Equal(4, controller.CalculatedFloors.Distinct().Count());
            Assert.Equal(4, controller.CalculatedFloors.Select(p => p.FloorPlan).Distinct().Count());
        }
    }

    [Fact]
    public void FlipsAndSwapMoveEverySeedAlongItsLanes()
    {
        const int rows = 2, columns = 3;
        // Every seed is a separate object, so Assert.Same shows exactly where each one ended up.
        var tiles = Enumerable.Range(0, rows * columns).Select(_ => new TileSeedInfo()).ToArray();
        TileSeedInfo At(TileSeedInfo[] grid, int cols, int r, int c) => grid[r * cols + c];

        var flippedRows = tiles.FlipRows(rows, columns);
        var flippedColumns = tiles.FlipColumns(rows, columns);
        int swappedRows = rows, swappedColumns = columns;
        // The shape is passed by ref and comes back swapped to 3 rows and 2 columns.
        var swapped = tiles.SwapRowsAndColumns(ref swappedRows, ref swappedColumns);

        Assert.Equal((3, 2), (swappedRows, swappedColumns));
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                Assert.Same(At(tiles, columns, r, c), At(flippedRows, columns, rows - 1 - r, c));
                Assert.Same(At(tiles, columns, r, c), At(flippedColumns, columns, r, columns - 1 - c));
                // In the 2x3 grid the seed at (0,1) moves to (1,1) when rows are flipped, stays at
                // (0,1) when columns are flipped (3 - 1 - 1 = 1), and moves to (1,0) in the
                // swapped 3x2 grid, which is index 2.
                Assert.Same(At(tiles, columns, r, c), At(swapped, swappedColumns, c, r));
            }
        }
        // Each transform only moves seeds around, so every grid holds the same seeds once.
        Assert.All(new[] { flippedRows, flippedColumns, swapped }, grid => Assert.Equal(new HashSet<TileSeedInfo>(tiles), new HashSet<TileSeedInfo>(grid)));
    }

    static CellBlockController Controller(params FloorPairingData[] pairings)
    {
        var controller = Singleton<CellBlockController>.Instance;
        // The singleton's loaded pairings are set to just the given ones.
        controller.LoadedFloorPairingData = pairings.ToList();
        return controller;
    }

    static CellBlock Block(params SeedData[] slots)
    {
        var block = BootScene.Asset<CellBlock>("Test Block");
        // Setting IronBlocks is what makes AllowedInIronBlocks matter when slots are filled.
        block.CellBlockType = CellBlockType.IronBlocks;
        block.Floors.AddRange(slots);
        return block;
    }

    static SeedData Random(int tier, string includes, string excludes)
    {
        var slot = Engine.FillSerializedDefaults(new SeedData { FloorPairingType = FloorSeedDataType.Random, RandomDifficultyTier = tier });
        slot.RandomFloorPairingTagFilters.Includes = includes;
        slot.RandomFloorPairingTagFilters.Excludes = excludes;
        return slot;
    }

    static FloorPairingData Pairing(int tier, params string[] tags)
    {
        var pairing = BootScene.Asset<FloorPairingData>("Pairing");
        pairing.DifficultyTier = tier;
        pairing.Tags.AddRange(tags);
        pairing.FloorPlan = BootScene.Asset<FloorPlan>("Plan");
        pairing.AllowedInIronBlocks = true;
        return pairing;
    }
}
