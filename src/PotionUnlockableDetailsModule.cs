/*
 * Fills a potion detail card with the potion's description and sets the icon setter to its potion
 * type.
 */
using UnityEngine.UI;

public class PotionUnlockableDetailsModule : UnlockableItemDetailsModule<PotionData>
{
	public Text Description;
	public PotionUiSetter Setter;

	protected override void UpdateValues(PotionData data)
	{
		Description.text = data.Description;
		Setter.PotionType = data.Type;
	}
}
