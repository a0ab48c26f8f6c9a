/*
 * Inspector asset listing decoration prefabs, each tagged with a length and a facing direction.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Tile Dodsads ", menuName = "Effects/Tile Dodads")]
public class TileDodadsData : ScriptableObject
{
    [System.Serializable]
    public class DodadTileDataEntry
    {
        public GameObject Prefab;
        public int Length;
        public Direction FacingDirection;
    }

    public List<DodadTileDataEntry> DodadPrefabs = new List<DodadTileDataEntry>();

    public void SpawnDodads(FloorInfo floor)
    {
    }

    public List<DodadTileDataEntry> GetPrefabs(Direction direction, int length)
    {
        // Returns a new list of every entry matching both direction and length exactly, in list
        // order; no match gives an empty list, not null.
        return DodadPrefabs.Where(e => e.FacingDirection == direction && e.Length == length).ToList();
    }
}
