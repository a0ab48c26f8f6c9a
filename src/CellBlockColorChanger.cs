/*
 * On Awake, tints every ColorAdaptor under this object with the current cell block's color, unless
 * Active is false.
 */
using UnityEngine;

public class CellBlockColorChanger : MonoBehaviour
{
	public bool Active = true;

	void Awake()
	{
		if (Active == false)
			return;

		var c = Singleton<ColorManager>.Instance.GetCellBlockColor();

		foreach (var adaptor in GetComponentsInChildren<ColorAdaptor>())
			adaptor.SetColor(c);
	}
}
