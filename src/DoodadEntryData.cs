/*
 * Placement settings for one cellblock doodad: its block type, configuration, a band of distances
 * from the edge, and directional prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Doodad" , menuName = "Cellblock/Doodad") ]
public class DoodadEntryData : ScriptableObject
{
    public CellBlockType CellBlock;
    public DoodadConfiguration Configuration;
    public float MinDistanceFromEdge;
    public float MaxDistanceFromEdge;
    /// <summary>
    /// Draws a new value on every read, so with 1 and 3 set, two reads usually give different
    /// distances between 1 and 3.
    /// </summary>
    public float RandomDistanceFromEdge => UnityEngine.Random.Range(MinDistanceFromEdge, MaxDistanceFromEdge);
    public bool Enabled = true;
    public List<DireactionalPrefab> Prefabs;
}
