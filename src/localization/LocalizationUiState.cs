/*
 * The language screen. Left and right step through the languages PlungeTextController offers, the
 * language panel naming the one chosen, and Confirm hands the chosen one to
 * MasterGameStateController.SelectLanguage, which loads it and returns to the previous state. The
 * picking runs on the UI state controller and ends by itself once the UI has left this state.
 */
using System.Collections;
using localization.scriptableObjects;
using UnityEngine;

namespace localization
{
    public class LocalizationUiState : IUiState
    {
        public void OnStateEnter(UiStateType prevState)
        {
            Singleton<LocalizationUiController>.Instance.SetVisable(true);
            UiStateController.Instance.StartCoroutine(PickLanguage());
        }

        public void OnStateExit(UiStateType nextState)
        {
            Singleton<LocalizationUiController>.Instance.SetVisable(false);
        }

        IEnumerator PickLanguage()
        {
            var languages = Singleton<PlungeTextController>.Instance.Languages;
            var index = 0;
            Singleton<LocalizationUiController>.Instance.ShowLanguage(languages[index]);

            // The first wait keeps a key pressed on the entering frame from picking at once.
            yield return null;
            while (UiStateController.Instance.Current == UiStateType.CHANGELANGUAGE)
            {
                if (InputController.GetRightInput())
                {
                    index = (index + 1) % languages.Count;
                }
                else if (InputController.GetLeftInput())
                {
                    index = (index + languages.Count - 1) % languages.Count;
                }
                else if (InputController.GetConfirmationInput())
                {
                    Singleton<MasterGameStateController>.Instance.SelectLanguage(languages[index]);
                    yield break;
                }
                Singleton<LocalizationUiController>.Instance.ShowLanguage(languages[index]);
                yield return null;
            }
        }
    }
}
