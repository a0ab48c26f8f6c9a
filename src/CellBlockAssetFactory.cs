/*
 * Looks up the asset data for each cellblock type, including the data for the controller's current
 * cellblock, and holds the perk vendor quip settings.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CellBlockAssetFactory : Singleton<CellBlockAssetFactory>
{
    public CellBlockAssetData[] CellBlockAssetData;
    [Header("Perk Vendor Quips")] public QuipCollectionData PerkVendorQuipsGeneral;


    public CellBlockAssetData this[CellBlockType type]
    {
        // Returns the first entry whose type matches, or null when no entry has that type.
        get { return CellBlockAssetData.FirstOrDefault((x) => x.CellBlockType == type); }
    }

    public CellBlockAssetData GetCurrentCellblockAssets()
    {
        return this[Singleton<CellBlockController>.Instance.CurrentCellBlockType];
    }

    public int PerkVendorQuipsHintCount = 1;
    public int PerkVendorQuipsNonHintCount = 2;
}
