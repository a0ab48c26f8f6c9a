/*
 * Fills the journal's shared title and description typers from a perk, potion or buff. Each method
 * ignores null and leaves the previous text in place.
 */
using UnityEngine;

public class JournalUIElementDetailModule : MonoBehaviour
{
    public UITextTyper Title;
    public UITextTyper Description;

    public void UpdatePerkDetails(PerkData perkData)
    {
        if (perkData == null)
        {
            return;
        }
        
        Title.SetUIText(perkData.PerkName);
        Description.SetUIText(perkData.PerkDescription);
    }

    public void UpdatePotionDetails(PotionData potion)
    {
        if (potion == null)
        {
            return;
        }
        Title.SetUIText(potion.Name);
        Description.SetUIText(potion.Description);
    }

    public void UpdateBuffDetails(Buff buff)
    {
        if (buff == null)
        {
            return;
        }
        
        // For buffs, the title shows the buff's Source rather than a name.
        Title.SetUIText(buff.Source);
        Description.SetUIText(buff.Description);
    }
}
