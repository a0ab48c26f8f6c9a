/*
 * A serialized description of one floor slot: either an authored pairing or a random draw by tier
 * and tag filters.
 */
using UnityEngine;

[System.Serializable]
public class SeedData
{
    public bool Enabled = true;
    public CellBlockType AllowedCellblockTypes;
    public FloorSeedDataType FloorPairingType;
    public int RandomDifficultyTier;
    public SeedTagFilters RandomFloorPairingTagFilters;
    public FloorPairingData AuthoredFloorPairing;
}
