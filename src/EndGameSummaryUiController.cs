/*
 * The end-of-run summary panel. ShowSummary fills its text from the current session's stats: the
 * enemies killed, the floors cleared and the cellblock and floor where the run ended. It then shows
 * the panel and holds until the player confirms, then returns the UI to no state, which is what the
 * end-of-run flows wait for. The wait ends by itself once the UI has left the summary's state.
 */
using System.Collections;
using System.Linq;
using UnityEngine.UI;

public class EndGameSummaryUiController : UiController<EndGameSummaryUiController>
{
    public Text SummaryText;

    public void ShowSummary(UiStateType summaryState)
    {
        var session = Singleton<SessionController>.Instance.CurrentSession;
        var end = session.Get<EndSessionStat>();
        SummaryText.text = $"Kills: {session.GetAll<EnemyKilledSessionStat>().Count()}\n" +
                           $"Floors cleared: {session.GetAll<FloorClearedSessionStat>().Count()}\n" +
                           $"Floor reached: {end.CellblockType.ToString()} - {end.Floor}";
        SetVisable(true);
        StartCoroutine(WaitForConfirm(summaryState));
    }

    IEnumerator WaitForConfirm(UiStateType summaryState)
    {
        // The first wait keeps a key pressed on the entering frame from closing the summary.
        yield return null;
        while (UiStateController.Instance.Current == summaryState)
        {
            if (InputController.GetConfirmationInput())
                UiStateController.Instance.SetState(UiStateType.NONE);
            yield return null;
        }
    }
}
