/*
 * Shows the perk selection controller when this UI state is entered and hides it on exit.
 */
using UnityEngine;

public class PerkSelectionUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        PerkSelectionUiController.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        PerkSelectionUiController.Instance.SetVisable(false);
    }
}
