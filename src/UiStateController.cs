/*
 * Keeps one handler per UI state type and routes each transition through them. The old state's
 * OnStateExit runs first, then the new state's OnStateEnter, so the leaving panel begins hiding
 * before the entering one shows. NONE has no handler, so a transition from or to NONE skips that
 * side.
 */
using UnityEngine;

public class UiStateController : StateController<UiStateType, IUiState>
{
    public static UiStateController Instance;
    public CanvasGroup CanvasGroup;

    void Awake()
    {
        // Instance is set in Awake, so code that reads it before this Awake runs finds it null.
        Instance = this;

        // NONE is registered with a null handler, and StateTransition guards both calls so that
        // handler is never dereferenced.
        AddStateDefintion(UiStateType.NONE, null);
        AddStateDefintion(UiStateType.PLAYING, new PlayingUiState());
        AddStateDefintion(UiStateType.SETTINGS, new SettingsUiState());
        AddStateDefintion(UiStateType.EMAILLIST, new EmailListUiState());
        AddStateDefintion(UiStateType.STARTMENU, new StartMenuUiState());
        AddStateDefintion(UiStateType.ENDGAMESUMMARY_FAILED, new EndGameFailedSummaryUIState());
        AddStateDefintion(UiStateType.ENDGAMESUMMARY_SUCCESS, new EndGameSuccessSummaryUIState());
        AddStateDefintion(UiStateType.MENU, new MenuUiState());
        AddStateDefintion(UiStateType.UNLOCKABLEPERKSMENU, new UnlockablePerksMenuUiState());
        AddStateDefintion(UiStateType.UNLOCKABLEPOTIONSMENU, new UnlockablePotionsMenuUiState());
        AddStateDefintion(UiStateType.CHARACTERSELECTION, new CharacterSelectionUIState());
        AddStateDefintion(UiStateType.PERKDEPOSIT, new PerkDepositUiState());
        AddStateDefintion(UiStateType.PERKWITHDRAWL, new PerkWithdrawlUiState());
        AddStateDefintion(UiStateType.PERKSELECTION, new PerkSelectionUiState());
        AddStateDefintion(UiStateType.COMIC, new ComicUiState());
        AddStateDefintion(UiStateType.STREAKLEADERBOARD, new StreakLeaderBoardUIState());
        AddStateDefintion(UiStateType.FEEDBACKSUBMISSION, new FeedbackSubmissionUiState());
        AddStateDefintion(UiStateType.CREDITS, new CreditsUiState());
        AddStateDefintion(UiStateType.TURBOSLAMMERTRANSITION, new TurboSlammerTransitionUiState());
        AddStateDefintion(UiStateType.CHANGELANGUAGE, new localization.LocalizationUiState());
    }

    protected override void StateTransition(UiStateType nextStateType, UiStateType prevStateType)
    {
        // The NONE checks keep the null entry from being called. For example, going from NONE to
        // MENU only enters the menu state.
        if (prevStateType != UiStateType.NONE)
            States[Current].OnStateExit(nextStateType);

        if (nextStateType != UiStateType.NONE)
            States[nextStateType].OnStateEnter(prevStateType);
    }
}
