/*
 * Shows the potion unlockables panel when this menu state is entered and hides it when the state
 * is left.
 */
using UnityEngine;

public class UnlockablePotionsMenuUiState : IUiState
{
	public void OnStateEnter(UiStateType prevState)
	{
		Singleton<PotionUnlockablesUiController>.Instance.SetVisable(true);
	}

	public void OnStateExit(UiStateType nextState)
	{
		Singleton<PotionUnlockablesUiController>.Instance.SetVisable(false);
	}
}
