/*
 * Runs the linear sequence of cellblocks. Initializing a block records its index and type, starts
 * its music and resolves every floor slot up front into CalculatedFloors. Authored slots are
 * copied as they are. Random slots draw from LoadedFloorPairingData, filtered by difficulty, tags
 * and whether the current cellblock allows them. Floors are later spawned by slot index through
 * FloorController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CellBlockController : Singleton<CellBlockController>
{
    /// <summary>
    /// This is -1 before any block starts, so GetNextCellBlock returns the first block.
    /// </summary>
    [HideInInspector] public int CurrentCellblockIndex = -1;
    public List<CellBlock> Blocks; //Linear progression in dungeon

    public CellBlockType CurrentCellBlockType; //Cellblock selecte
    public List<FloorPairingData> LoadedFloorPairingData;

    private Dictionary<int, List<FloorPairingData>> _AvailableFloors;

    public bool HardModeActive;

    public FloorPairingData[] CalculatedFloors;
    public FloorPairingData StockpileFloor;

    private FilteredRandom<QuipCollectionData.Quip> _filteredQuipPool;

    void Awake()
    {
        CurrentCellblockIndex = -1;
    }

    public CellBlock GetFirstCellBlockByType(CellBlockType type)
    {
        return Blocks.FirstOrDefault((c) => c.CellBlockType == type);
    }

    public CellBlock GetNextCellBlock()
    {
        int nextIndex = CurrentCellblockIndex + 1;
        // Past the last block this returns null.
        if (nextIndex >= Blocks.Count())
            return null;
        return Blocks[nextIndex];
    }

    public void InitializeCellBlock(CellBlock cellBlock, bool hardMode)
    {
        HardModeActive = hardMode;
        // IndexOf gives -1 if the block is not in Blocks. The type has to be set before the music
        // and floor steps, because both read CurrentCellBlockType.
        CurrentCellblockIndex = Blocks.IndexOf(cellBlock);
        CurrentCellBlockType = cellBlock.CellBlockType;
        StartCurrentCellBlocksBasicMusic();
        CalculateFloors(cellBlock);
    }

    public void Validate()
    {
        // Select does not remove duplicates, so a plan shared by several pairings is validated
        // more than once.
        var differentFloorPlans = LoadedFloorPairingData.Select(p => p.FloorPlan);
        foreach (var FloorPlan in differentFloorPlans)
        {
            if (FloorPlan == null)
                continue;

            FloorPlan.CalculateSlideValidity();
        }
    }


    public void StartCurrentCellBlocksBasicMusic(float fadeTime = 1)
    {
        Singleton<MusicController>.Instance.Play(Singleton<CellBlockAssetFactory>.Instance[CurrentCellBlockType].MusicClip, fadeTime);
    }

    private void CalculateFloors(CellBlock cellBlock)
    {
        var randomSelections = new List<RandomFloorSelection>();
        StockpileFloor = cellBlock.StockPileFloor;

        // There is one slot per seed. Random slots stay null until the second pass fills them.
        CalculatedFloors = new FloorPairingData[cellBlock.Floors.Count];
        for (int i = 0; i < CalculatedFloors.Length; i++)
        {
            SeedData data = cellBlock.Floors[i];
            switch (data.FloorPairingType)
            {
                case FloorSeedDataType.Random:
                    randomSelections.Add(new RandomFloorSelection(i, data));
                    break;
                case FloorSeedDataType.Authored:
                    CalculatedFloors[i] = data.AuthoredFloorPairing;
                    break;
            }
        }

        // The most constrained selections pick first, so broad filters cannot take the only
        // pairing that a narrow filter matches. For example, a selection with an include tag and
        // an exclude tag chooses before one with no tags.
        var orderedRandomSelections = randomSelections.OrderByDescending(e => e.TagCount)
            .ToArray();
        var usedFloorPlans = new List<FloorPlan>();

        foreach (var fSelection in orderedRandomSelections)
        {
            var allMatches = Matches(fSelection.DifficultyRating, fSelection.IncludeTags, fSelection.ExcludeTags)
                .ToList();
            // Except drops pairings already placed in any slot, including authored ones, and it
            // also removes duplicates.
            var nonDuplicateMatches = allMatches.Except(CalculatedFloors)
                .ToList();

            nonDuplicateMatches = nonDuplicateMatches
                .Where(pairing => !usedFloorPlans.Contains(pairing.FloorPlan))
                .ToList();
            // When every match is taken, this logs an error and falls back to any match. The
            // fallback may repeat a floor, and its plan is not recorded in usedFloorPlans.
            if (!nonDuplicateMatches.Any())
            {
                Logger.Error($"No more valid matches found for {fSelection}");
                CalculatedFloors[fSelection.floorIndex] = allMatches.PickRandom();
                continue;
            }

            var selectedPairing = nonDuplicateMatches.PickRandom();
            usedFloorPlans.Add(selectedPairing.FloorPlan);
            CalculatedFloors[fSelection.floorIndex] = selectedPairing;
        }
    }

    public IEnumerable<FloorPairingData> Matches(int DifficultyRating, string[] includeTags, string[] excludeTags)
    {
        return LoadedFloorPairingData.Where(floor =>
            FloorMatch(DifficultyRating, includeTags, excludeTags, floor));
    }

    public IEnumerator SpawnFloor(int index)
    {
        // This fills in the default floor height from FloorController.
        yield return SpawnFloor(index, Singleton<FloorController>.Instance.floorHeight);
    }

    public IEnumerator SpawnFloor(int index, float height)
    {
        // An index past the last slot yields nothing.
        if (CalculatedFloors.Length <= index)
            yield break;

        var data = CalculatedFloors[index];
        // The floor number is the slot index plus one, so slot 0 spawns floor 1.
        yield return SpawnFloor(index + 1, data, height);
    }

    public IEnumerator TryToSpawnStockpileFloor()
    {
        if (StockpileFloor == null)
            yield break;

        var cellblock = Singleton<SessionController>.Instance.CurrentSession
            .Get<SelectedCellblockSessionStat>()
            .Cellblock;

        // The stockpile spawns only when the cellblock selected in the session is the one
        // currently running.
        if (cellblock != CurrentCellBlockType)
            yield break;

        // spawn the stockpile with floor -1 (not incrementing the player's floor count)
        yield return SpawnFloor(-1, StockpileFloor);
    }

    public IEnumerator SpawnFloor(int floorNumber, FloorPairingData floorPairing)
    {
        yield return Singleton<FloorController>.Instance.CreateFloor(floorNumber, floorPairing);
    }

    public IEnumerator SpawnFloor(int floorNumber, FloorPairingData floorPairing, float floorHeight)
    {
        yield return Singleton<FloorController>.Instance.CreateFloor(floorNumber, floorPairing, floorHeight);
    }

    public bool FloorMatch(int difficulty, string[] includeTags, string[] excludeTags,
        FloorPairingData floorPairing)
    {
        if (floorPairing == null || !floorPairing.Enabled)
            return false;
        // The tier has to match exactly. Neighbouring tiers are not accepted.
        if (difficulty != floorPairing.DifficultyTier)
            return false;
        if (!AllowedInCurrentCellblock(floorPairing))
            return false;

        // Every non-empty include tag must appear in the pairing's tags, ignoring case, as the
        // filter values arrive lowercased.
        foreach (string includeVal in includeTags)
        {
            if (!string.IsNullOrEmpty(includeVal) && !floorPairing.Tags.Any((v) => v.Equals(includeVal, System.StringComparison.OrdinalIgnoreCase)))
                return false;
        }

        foreach (string excludeVal in excludeTags)
        {
            // Any single non-empty exclude tag that is present rejects the pairing.
            if (!string.IsNullOrEmpty(excludeVal) && floorPairing.Tags.Any((v) => v.Equals(excludeVal, System.StringComparison.OrdinalIgnoreCase)))
                return false;
        }

        return true;
    }

    private bool AllowedInCurrentCellblock(FloorPairingData pairing)
    {
        switch (CurrentCellBlockType)
        {
            case CellBlockType.IronBlocks:
                return pairing.AllowedInIronBlocks;
            case CellBlockType.MadBlocks:
                return pairing.AllowedInMadBlocks;
            case CellBlockType.VoidBlocks:
                return pairing.AllowedInVoidBlocks;
            case CellBlockType.Tutorial:
                return pairing.AllowedInTutorialBlocks;
        }

        // None and any type not listed are never allowed.
        return false;
    }

    public void Reset()
    {
        // This returns to the same state as Awake, with no block active.
        CurrentCellBlockType = CellBlockType.None;
        CurrentCellblockIndex = -1;
    }

    private class RandomFloorSelection
    {
        public int floorIndex;
        public int DifficultyRating;
        public string[] IncludeTags;
        public string[] ExcludeTags;

        /// <summary>
        /// This counts parsed entries, including empty ones, so "a,,b" counts as 3.
        /// </summary>
        public int TagCount => IncludeTags.Length + ExcludeTags.Length;

        public RandomFloorSelection(int index, SeedData data)
        {
            floorIndex = index;
            DifficultyRating = data.RandomDifficultyTier;
            IncludeTags = data.RandomFloorPairingTagFilters.GetIncludeValues();
            ExcludeTags = data.RandomFloorPairingTagFilters.GetExcludeValues();
        }

        public override string ToString()
        {
            return $"RandomFloorSelection - FloorIndex {floorIndex}, Difficulty {DifficultyRating}";
        }
    }
}
