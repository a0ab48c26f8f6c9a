/// <summary>
/// Enter and exit hooks, each given the neighbouring UiStateType.
/// </summary>
public interface IUiState
{
    void OnStateEnter(UiStateType prevState);
    void OnStateExit(UiStateType nextState);
}
