/// <summary>
/// The email list UI state. It is registered with the UI state controller, but no panel belongs to
/// it, so entering and leaving it change nothing on screen.
/// </summary>
public class EmailListUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
    }

    public void OnStateExit(UiStateType nextState)
    {
    }
}
