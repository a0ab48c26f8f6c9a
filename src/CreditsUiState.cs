/// <summary>
/// Shows the credits panels when this UI state is entered and hides them when it exits. The
/// credits frame on the panel rolls the entries and returns the UI to no state at the end.
/// </summary>
public class CreditsUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<CreditsUiController>.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<CreditsUiController>.Instance.SetVisable(false);
    }
}
