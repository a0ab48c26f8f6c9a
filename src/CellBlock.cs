/*
 * An asset listing the ordered floor seeds of one cellblock and its optional stockpile floor.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CellBlock", menuName = "Generation/Cell Block")]
public class CellBlock : ScriptableObject
{
    public CellBlockType CellBlockType;
    public FloorPairingData StockPileFloor;
    [HideInInspector] public List<SeedData> Floors;
}
