/*
 * Chooses a random sprite once, at Start, either from TexturePool or from the art of the tile's
 * cellblock.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(GridSpriteController))]
public class RandomSpritePicker : MonoBehaviour
{
    GridSpriteController spriteCtrl;
    public List<Texture> TexturePool;

    private void Start()
    {
        spriteCtrl = GetComponent<GridSpriteController>();

        // A non-empty pool takes priority. The texture only supplies its name, which is looked up
        // in the sprite's current collection.
        if (TexturePool.Any())
        {
            var texture = TexturePool.PickRandom();
            spriteCtrl.SetSprite(texture.name);
            return;
        }
        
        var tileBase = GetComponentInParent<TileBase>();
        if (tileBase == null) return;

        CellBlockAssetData cellAssets;
        // A seed cellblock of None means the cellblock currently in play.
        if (tileBase._SeedInfo.CellBlock == CellBlockType.None)
        {
            cellAssets = CellBlockAssetFactory.Instance.GetCurrentCellblockAssets();
        }
        else
        {
            cellAssets = CellBlockAssetFactory.Instance[tileBase._SeedInfo.CellBlock];
        }

        if (cellAssets == null) return;

        // Transition tiles draw from TransitionTileTextures and other tiles from NormalTileTops.
        // The sprite is taken from that cellblock's collection.
        var pickedTexture = (tileBase._SeedInfo.CellblockTransitionArt
            ? cellAssets.TransitionTileTextures
            : cellAssets.NormalTileTops).PickRandom();
        spriteCtrl.SetSprite(cellAssets.Collection, pickedTexture.name);
    }
}
