/*
 * Potion entry in the journal. It stores the potion data, sets the inherited PotionType from it,
 * and reports the potion to the enclosing journal frame when selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RevealedPotionElement : PotionUiSetter, ISelectHandler
{
    private PotionData _PotionData;
    
    public void SetPotion(PotionData potion)
    {
        _PotionData = potion;
        PotionType = potion.Type;
    }

    public void OnSelect(BaseEventData eventData)
    {
        GetComponentInParent<JournalFrameModule>().PotionElementSelected(_PotionData);
    }
}
