/*
 * Turns a mix of tiles and cells into a tile list and starts a tile shockwave using this asset's
 * radius, strength and duration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Shockwave data" , menuName = "Effects/Shockwave") ]
public class ShockwaveData : ScriptableObject
{
    [Header("Shockwave")]
    public float ShockwaveDuration = 0.4f;
    public float ShockwaveStrength = 3;
    public int ShockwaveRadius = 10;

    public void Play(List<IOccupiable> spaces)
    {
        List<TileBase> tiles = new List<TileBase>();
        // Nulls are skipped, a cell adds its tile only if it has one, and any other IOccupiable
        // kind is ignored.
        foreach (var space in spaces)
        {
            if (space == null) continue;
            if (space is TileBase)
            {
                tiles.AddIfUnique((TileBase)space);
            }
            else if (space is Cell)
            {
                Cell cell = (Cell)space;
                if (cell.Tile != null)
                {
                    tiles.AddIfUnique(cell.Tile);
                }
            }
        }

        if (tiles.Any())
        {
            // The first tile's floor is used for the whole shockwave; when no tiles are collected,
            // nothing starts.
            var floor = tiles.First().Floor;
            IOccupiable[] ts = tiles.ToArray();
            TileEffectFactory.CreateShockwave(floor, ts, ShockwaveRadius, ShockwaveStrength, ShockwaveDuration);
        }
    }

    /// <summary>
    /// Must be run as a coroutine, and the wait uses scaled time.
    /// </summary>
    public IEnumerator PlayDelay(float delay, List<IOccupiable> spaces)
    {
        yield return new WaitForSeconds(delay);
        Play(spaces);
    }
}
