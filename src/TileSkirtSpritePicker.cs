/*
 * Gives a tile's skirt a random base sprite from its cellblock's TileBases once, at Start, or
 * hides the skirt when none is available.
 */
using System.Linq;
using UnityEngine;

public class TileSkirtSpritePicker : MonoBehaviour
{
    GridSpriteController spriteCtrl;
    public bool CellblockAgnostic;

    void Start()
    {
        spriteCtrl = GetComponent<GridSpriteController>();
        var tileBase = GetComponentInParent<TileBase>();

        // Cellblock-agnostic skirts keep whatever sprite they already have.
        if (!CellblockAgnostic)
        {
            CellBlockAssetData cellAssets;
            if (tileBase._SeedInfo.CellBlock == CellBlockType.None)
            {
                cellAssets = CellBlockAssetFactory.Instance.GetCurrentCellblockAssets();
            }
            else
            {
                cellAssets = CellBlockAssetFactory.Instance[tileBase._SeedInfo.CellBlock];
            }

            // Missing assets or an empty TileBases list deactivate the skirt's GameObject, and so
            // does a null pick below.
            if (cellAssets == null || cellAssets.TileBases == null || !cellAssets.TileBases.Any())
            {
                gameObject.SetActive(false);
                return;
            }

            var sprite = cellAssets.TileBases.PickRandom();

            if (sprite == null)
            {
                gameObject.SetActive(false);
                return;
            }

            spriteCtrl.SetSprite(cellAssets.Collection, sprite.name);
        }
    }
}
