/*
 * UI state that shows the PerkUnlockablesUiController on entry and hides it on exit.
 */
using UnityEngine;

public class UnlockablePerksMenuUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        PerkUnlockablesUiController.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        PerkUnlockablesUiController.Instance.SetVisable(false);
    }
}
