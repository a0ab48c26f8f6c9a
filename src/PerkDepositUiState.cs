/// <summary>
/// Shows the perk deposit controller on entering this UI state and hides it on exit.
/// </summary>
public class PerkDepositUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        DepositPerkUiController.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        DepositPerkUiController.Instance.SetVisable(false);
    }
}
