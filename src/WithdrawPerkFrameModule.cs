/*
 * Keeps the perk last sent to OnPerkSelected and, while active, ends perk withdrawing with it on
 * confirmation input, or with no perk on Cancel.
 */
using UnityEngine;

public class WithdrawPerkFrameModule : Module
{
    public PerkData SelectedPerk;

    public void OnPerkSelected(PerkData perk)
    {
        SelectedPerk = perk;
    }

    private void Update()
    {
        if (!Active)
            return;

        // Confirmation is polled every active frame, so it also fires before any perk has been
        // selected, passing null.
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
        MasterGameStateController.Instance.StopWithdrawingPerk();
    }

    public void ConfirmSelection()
    {
        AudioHelper.PlaySfx(Sfx.UiAccept);
        MasterGameStateController.Instance.StopWithdrawingPerk(SelectedPerk);
    }
}
