/// <summary>
/// Shows the run transition panels when this UI state is entered and hides them when it exits.
/// </summary>
public class TurboSlammerTransitionUiState : IUiState
{
	public void OnStateEnter(UiStateType prevState)
	{
		Singleton<TurboSlammerTransitionUiController>.Instance.SetVisable(true);
	}

	public void OnStateExit(UiStateType nextState)
	{
		Singleton<TurboSlammerTransitionUiController>.Instance.SetVisable(false);
	}
}
