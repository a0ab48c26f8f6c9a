/*
 * The end-of-run summary panel. ShowSummary fills its text from the current session's stats: the
 * enemies killed, the floors cleared and the cellblock and floor where the run ended. It then shows
 * the panel.
 */
using System.Linq;
using UnityEngine.UI;

public class EndGameSummaryUiController : UiController<EndGameSummaryUiController>
{
    public Text SummaryText;

    public void ShowSummary()
    {
        var session = Singleton<SessionController>.Instance.CurrentSession;
        var end = session.Get<EndSessionStat>();
        SummaryText.text = $"Kills: {session.GetAll<EnemyKilledSessionStat>().Count()}\n" +
                           $"Floors cleared: {session.GetAll<FloorClearedSessionStat>().Count()}\n" +
                           $"Floor reached: {end.CellblockType.ToString()} - {end.Floor}";
        SetVisable(true);
    }
}
