/*
 * Shows the playing UI controller on entering this UI state and hides it again on exit.
 */
using UnityEngine;
using DG.Tweening;

public class PlayingUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
            Singleton<PlayingUiController>.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
            Singleton<PlayingUiController>.Instance.SetVisable(false);
    }
}
