/*
 * The floor feedback window, entered from Playing while time is stopped. It holds until the player
 * confirms or cancels, then returns the game to Playing, which is what the exit tile waits for.
 * The wait runs on the UI state controller and ends by itself once the UI has left this state.
 */
using System.Collections;
using UnityEngine;

public class FeedbackSubmissionUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        UiStateController.Instance.StartCoroutine(WaitForClose());
    }

    public void OnStateExit(UiStateType nextState)
    {
    }

    IEnumerator WaitForClose()
    {
        // The first wait keeps a key pressed on the entering frame from closing the window.
        yield return null;
        while (UiStateController.Instance.Current == UiStateType.FEEDBACKSUBMISSION)
        {
            if (InputController.GetConfirmationInput() || InputController.GetCancelInput())
            {
                MasterGameStateController.Instance.StateMachine.ChangeState(MasterGameStateController.GameStates.Playing);
                yield break;
            }
            yield return null;
        }
    }
}
