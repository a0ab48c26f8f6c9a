/*
 * Shows the start menu controller's singleton when this UI state is entered and hides it on exit.
 */
using input; 
using UnityEngine;

public class StartMenuUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<StartMenuUiController>.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<StartMenuUiController>.Instance.SetVisable(false);
    }
}
