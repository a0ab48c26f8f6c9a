/*
 * The floor feedback window, entered from Playing while time is stopped. It asks four ratings of
 * the floor being left (overall challenge, layout, enemy challenge, fairness), each from 1 to 5 and
 * starting at 3: Up and Down pick a rating, Left and Right change it, and the feedback panel shows
 * them as they change. Confirm records them as a FloorFeedbackStat for the current floor's pairing
 * and saves; Cancel records nothing. Either returns the game to Playing, which is what the exit
 * tile waits for. The wait runs on the UI state controller and ends by itself once the UI has left
 * this state.
 */
using System;
using System.Collections;
using _DataPersistance;
using UnityEngine;

public class FeedbackSubmissionUiState : IUiState
{
    const int MinRating = 1;
    const int MaxRating = 5;

    readonly int[] _Ratings = new int[4];
    int _Selected;

    public void OnStateEnter(UiStateType prevState)
    {
        for (int i = 0; i < _Ratings.Length; i++)
            _Ratings[i] = 3;
        _Selected = 0;
        Singleton<FeedbackSubmissionUiController>.Instance.ShowRatings(_Ratings, _Selected);
        Singleton<FeedbackSubmissionUiController>.Instance.SetVisable(true);
        UiStateController.Instance.StartCoroutine(WaitForClose());
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<FeedbackSubmissionUiController>.Instance.SetVisable(false);
    }

    IEnumerator WaitForClose()
    {
        // The first wait keeps a key pressed on the entering frame from closing the window.
        yield return null;
        while (UiStateController.Instance.Current == UiStateType.FEEDBACKSUBMISSION)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
                _Selected = Mathf.Max(0, _Selected - 1);
            else if (Input.GetKeyDown(KeyCode.DownArrow))
                _Selected = Mathf.Min(_Ratings.Length - 1, _Selected + 1);
            else if (InputController.GetLeftInput())
                _Ratings[_Selected] = Mathf.Max(MinRating, _Ratings[_Selected] - 1);
            else if (InputController.GetRightInput())
                _Ratings[_Selected] = Mathf.Min(MaxRating, _Ratings[_Selected] + 1);
            Singleton<FeedbackSubmissionUiController>.Instance.ShowRatings(_Ratings, _Selected);

            if (InputController.GetConfirmationInput() || InputController.GetCancelInput())
            {
                if (InputController.GetConfirmationInput())
                    Submit();
                MasterGameStateController.Instance.StateMachine.ChangeState(MasterGameStateController.GameStates.Playing);
                yield break;
            }
            yield return null;
        }
    }

    void Submit()
    {
        ProgressController.Instance.SubmitStat(new FloorFeedbackStat
        {
            PairingName = FloorInfo.Current.SeedInfo.FloorParingData.name,
            CreationTime = DateTime.Now,
            OverallChallenge = _Ratings[0],
            LayoutImpression = _Ratings[1],
            EnemyChallege = _Ratings[2],
            Fairness = _Ratings[3]
        }, true);
    }
}
