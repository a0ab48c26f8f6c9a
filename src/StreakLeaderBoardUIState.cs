/// <summary>
/// Shows the streak leaderboard controller when this UI state is entered and hides it on exit.
/// </summary>
public class StreakLeaderBoardUIState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        StreakLeaderBoardUiController.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        StreakLeaderBoardUiController.Instance.SetVisable(false);
    }
}
