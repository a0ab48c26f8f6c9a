/*
 * Holds the perk last reported by OnPerkSelected and, while active, ends perk depositing with it
 * on confirmation input, or with no perk on Cancel.
 */
using UnityEngine;

public class DepositPerkFrameModule : Module
{
    public PerkData SelectedPerk;

    public void OnPerkSelected(PerkData perk)
    {
        // Reached through SendMessageUpwards from PerkSelectionNavigationItem when an item is
        // selected.
        SelectedPerk = perk;
    }

    private void Update()
    {
        if (!Active)
            return;

        if (InputController.GetConfirmationInput())
            ConfirmSelection();
    }

    public void OnInputKeyInvoked(InputKeyEntryData inputKey)
    {
        var invokedKey = inputKey.InputKey;

        switch (invokedKey)
        {
            case InputController.InputKeyType.Cancel:
                Leave();
                break;
            default:
                return;
        }
    }

    private void Leave()
    {
        MasterGameStateController.Instance.StopDepositingPerk();
    }

    public void ConfirmSelection()
    {
        AudioHelper.PlaySfx(Sfx.UiAccept);
        // SelectedPerk is passed as is, null if nothing was selected yet.
        MasterGameStateController.Instance.StopDepositingPerk(SelectedPerk);
    }


}
