/*
 * Streak leaderboard UI controller; adds nothing to its UiController base.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class StreakLeaderBoardUiController : UiController<StreakLeaderBoardUiController>
{

}
