/*
 * Perk selection UI controller whose PerkSelected ends selection with the given perk.
 */
using UnityEngine;

public class PerkSelectionUiController : UiController<PerkSelectionUiController>
{
    public void PerkSelected(PerkData perk)
    {
        MasterGameStateController.Instance.StopPerkSelection(perk);
    }
}
