/*
 * Looks up a cell block's primary color in the asset factory, using the controller's current cell
 * block by default.
 */
using UnityEngine;

public class ColorManager : Singleton<ColorManager>
{
	public Color GetCellBlockColor()
	{
		return GetCellBlockColor(Singleton<CellBlockController>.Instance.CurrentCellBlockType);
	}

	public Color GetCellBlockColor(CellBlockType cellBlock)
	{
		var factory = Singleton<CellBlockAssetFactory>.Instance;
		return factory[cellBlock].PrimaryColor;
	}
}
