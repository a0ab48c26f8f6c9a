/*
 * The summary after a lost run: the summary panel shows the run's kills and floors until the
 * player confirms.
 */
public class EndGameFailedSummaryUIState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<EndGameSummaryUiController>.Instance.ShowSummary(UiStateType.ENDGAMESUMMARY_FAILED);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<EndGameSummaryUiController>.Instance.SetVisable(false);
    }
}
