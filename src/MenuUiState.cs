/*
 * Shows the journal panel while the menu UI state is active and hides it when that state exits.
 */
using UnityEngine;

public class MenuUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<JournalUiController>.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<JournalUiController>.Instance.SetVisable(false);
    }
}
