/*
 * Pairs a floor plan with normal and hard-mode enemy squads at one difficulty tier, can swap in an
 * authored floor prefab, and flags which kinds of cellblock may use it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Floor Pairing", menuName = "Generation/Floor Pairing")]
public class FloorPairingData : ScriptableObject
{
    public int DifficultyTier;
    public List<string> Tags;
    public FloorPlan FloorPlan;
    public EnemySquad EnemySquad;
    public EnemySquad HardModeEnemySquad;
    public bool UseAuthoredFloor;
    public GameObject AuthoredFloorPrefab;
    /// <summary>
    /// All four block flags start off, so a new pairing allows no block kind until one is ticked.
    /// </summary>
    [Header("Allowed In Cellblocks")]
    public bool AllowedInTutorialBlocks = false;
    public bool AllowedInIronBlocks = false;
    public bool AllowedInMadBlocks = false;
    public bool AllowedInVoidBlocks = false;
		public bool Enabled = true;

}
