/*
 * The summary after a won run: the summary panel shows the run's kills and floors until the
 * player confirms.
 */
public class EndGameSuccessSummaryUIState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<EndGameSummaryUiController>.Instance.ShowSummary(UiStateType.ENDGAMESUMMARY_SUCCESS);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<EndGameSummaryUiController>.Instance.SetVisable(false);
    }
}
