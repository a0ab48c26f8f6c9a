/*
 * Keeps the crystal's light on the tile the crystal stands on: UpdateRootTile moves the light to
 * that tile's stand position.
 */
using UnityEngine;

public class CrystalLightingController : MonoBehaviour
{
    public LightSource Light;

    public void UpdateRootTile(TileBase tile)
    {
        Light.transform.position = tile.StandPosition;
    }
}
