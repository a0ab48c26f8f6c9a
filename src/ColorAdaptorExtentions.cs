/*
 * Extension methods that recolor every ColorAdaptor under a GameObject, either to a given color or
 * to the current cell block's color. A null object is ignored.
 */
using UnityEngine;

public static class ColorAdaptorExtentions
{
	public static void SetColorToCellBlock(this GameObject gameObject)
	{
		SetColor(gameObject, Singleton<ColorManager>.Instance.GetCellBlockColor());
	}

	public static void SetColor(this GameObject gameObject, Color color)
	{
		if (gameObject == null)
			return;

		foreach (var colorAdaptor in gameObject.GetComponentsInChildren<ColorAdaptor>())
			colorAdaptor.SetColor(color);
	}
}
