/*
 * The summary after a lost run. It shows the summary panel with the run's kills and floors and
 * holds until the player confirms, then returns the UI to no state, which is what the lost-run
 * flow waits for. The wait runs on the UI state controller and ends by itself once the UI has left
 * this state.
 */
using System.Collections;
using UnityEngine;

public class EndGameFailedSummaryUIState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<EndGameSummaryUiController>.Instance.ShowSummary();
        UiStateController.Instance.StartCoroutine(WaitForConfirm());
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<EndGameSummaryUiController>.Instance.SetVisable(false);
    }

    IEnumerator WaitForConfirm()
    {
        // The first wait keeps a key pressed on the entering frame from closing the summary.
        yield return null;
        while (UiStateController.Instance.Current == UiStateType.ENDGAMESUMMARY_FAILED)
        {
            if (InputController.GetConfirmationInput())
                UiStateController.Instance.SetState(UiStateType.NONE);
            yield return null;
        }
    }
}
