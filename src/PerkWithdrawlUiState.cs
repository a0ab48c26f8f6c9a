/*
 * Shows WithdrawlPerkUiController while this UI state is current, hiding it on exit.
 */
using UnityEngine;

public class PerkWithdrawlUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        WithdrawlPerkUiController.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        WithdrawlPerkUiController.Instance.SetVisable(false);
    }
}
