/*
 * Fills a perk detail card with the perk's name, description and image when the card is
 * initialized.
 */
using UnityEngine.UI;

public class PerkUnlockableDetailsModule : UnlockableItemDetailsModule<PerkData>
{
	public Text Name;
	public Text Description;
	public Image Image;

	protected override void UpdateValues(PerkData data)
	{
		Name.text = data.PerkName;
		Description.text = data.PerkDescription;
		Image.sprite = data.PerkImage;
	}
}
