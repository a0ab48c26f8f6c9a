/*
 * Shows one perk: Init puts the perk's image, name and description on the widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkUiSetter : MonoBehaviour
{
    public Image Image;
    public Text Name;
    public Text Description;

    public void Init(PerkData perk)
    {
        Image.sprite = perk.PerkImage;
        Name.text = perk.PerkName;
        Description.text = perk.PerkDescription;
    }
}
