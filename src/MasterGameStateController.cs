/*
 * Runs the game's flow as one MonsterLove state machine over GameStates, from language and start
 * screens through character selection, run setup, hub, cellblock and floor transitions, play,
 * overlay menus, end-of-run summaries, credits and demo resets. Methods named State_Enter,
 * State_Update and State_Exit are bound to that state by the library's naming convention, and
 * Enter methods returning IEnumerator run as coroutines that usually end by calling ChangeState
 * themselves. Overlay screens push the current state onto a stack for PopState, while perk dialogs
 * return through LastState. Run-scoped fields carry data between states until WorldBreakDown
 * clears the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using localization.scriptableObjects;
using System.Linq;
using UnityEngine;

public class MasterGameStateController : Singleton<MasterGameStateController>
{
    /// <summary>
    /// Every member here has matching State_Enter/Update/Exit handlers found by name, so renaming a
    /// member or a handler silently unbinds it. HubToCharacterSelection, InitialLanguageSelect and
    /// the transition states are pass-through states that immediately choose another state.
    /// </summary>
    public enum GameStates
    {
        InitialLanguageSelect,
        LanguageSelect,
        StartScreen,
        CharacterSelection,
        HubToCharacterSelection,
        WorldBuildUp,
        HubBuildup,
        HubWorld,
        CellBlockTransitionIn,
        CellBlockTransitionOut,
        FloorTransition,
        FloorTeleport,
        Playing,
        SelectingPerk,
        DemoCompleted,
        DemoReset,
        PostGameLose,
        PostGameWin,
        Menu,
        Settings,
        PerkUnlockablesMenu,
        PotionUnlockableMenu,
        DepositingPerk,
        WithdrawingPerk,
        Comic,
        StreakLeaderboard,
        FeedbackSubmission,
        Credits,
        PostCredits,
        ReturnToHoldingBlocks,
        ExitGame,
        RewindFloor,
    }

    /// <summary>
    /// Counts down in CheckForMenuInput; while above zero, menu and settings input is ignored. Each
    /// exit of Settings, Menu, StreakLeaderboard and FeedbackSubmission sets it to MenuCooldown, so
    /// the press that closed an overlay cannot reopen one.
    /// </summary>
    private float _MenuCoolInputCooldownTime=0;
    public float MenuCooldown=.1f;
    
    /// <summary>
    /// Return targets for overlay screens: the Open… methods push the state they were called from
    /// and PopState pops it. WorldBreakDown empties it so a torn-down run leaves no stale return
    /// states.
    /// </summary>
    private Stack<GameStates> _stateStack = new Stack<GameStates>();

    public delegate void OnCharacterSelectedEventHandler(PlayerAvatarData selectedCharacter);
    public event OnCharacterSelectedEventHandler OnCharacterSelected;
    public PlayerAvatarData SelectedPlayerAvatar;
    public FloorTransition FloorTransition;
    public FloorTeleportTranstion FloorTeleportTransition;
    public HubFloorController HubFloorCtrl;
    public CellblockTransition CellblockTranstion;
    public DemoTransition DemoTransition;
    /// <summary>
    /// Read through on each access, so a different library assigned to GameInfo takes effect at
    /// once.
    /// </summary>
    public SoundEffectsLibraryData Sfx => Singleton<GameInfo>.Instance.MainSfxLib;
    
    public StateMachine<GameStates> StateMachine;
    public TileBase PlungelandingTile;

    public float StartScreenInputCooldownTime=1;
    private float _StartScreenInputCooldown;
    
    /// <summary>
    /// Passed to the hub and cellblock transitions to mark the first descent of a run. It is
    /// cleared after either transition and set again by interactive character selection, a loss or
    /// a return to the holding blocks.
    /// </summary>
    private bool _firstPlunge = true;
    
    /// <summary>
    /// Seconds without any input, compared with ProgressController.Demo_ResetIdleTime to trigger
    /// DemoReset.
    /// </summary>
    private float _DemoResetIdleTime;
    /// <summary>
    /// Cellblock that CellBlockTransitionIn_Enter will enter; set by run setup,
    /// SetCellblockToTransitionTo or CellBlockTransitionOut_Enter, and cleared on entering the hub
    /// or after the transition in.
    /// </summary>
    private CellBlock _NextCellBlock;
    private bool _hardMode;
    
    public delegate void OnPerkSelectionStoppedDelegate(PerkData selected);
    /// <summary>
    /// One callback per dialog, overwritten by each Start…Perk call and invoked by the matching
    /// Stop… call before the machine returns to LastState.
    /// </summary>
    private OnPerkSelectionStoppedDelegate OnPerkSelectionStopped;
    private FloorPairingData _TeleportingFloor;
    public delegate void OnPerkDepositingStoppedDelegate(PerkData selected);
    private OnPerkDepositingStoppedDelegate OnPerkDepositingStopped;
    public delegate void OnPerkWithdrawingStoppedDelegate(PerkData selected);
    
    private OnPerkWithdrawingStoppedDelegate OnPerkWithdrawingStopped;
    
    [Header("Post Game Win")]
    public float PostGameWin_TimeBeforeEndSummary=1;
    public float PostGameWin_TimeAfterEndSummary=1;
    public float ComicStreakWaitTime = 1;
    public float ComicUiWaitTime = 1;

    /// <summary>
    /// Where Comic_Enter goes once the comic UI is dismissed; set by StartComic.
    /// </summary>
    private GameStates _NextStateAfterComic;

    public void ReturnToHoldingBlocks()
    {
        StateMachine.ChangeState(GameStates.ReturnToHoldingBlocks);
    }

    public void ExitGame()
    {
        StateMachine.ChangeState(GameStates.ExitGame);
    }
    /// <summary>
    /// Only acts while Playing or in Settings; it drops this controller's time-scale entry and
    /// hides the settings UI before replaying the floor transition, so a reset from the pause
    /// screen does not stay frozen.
    /// </summary>
    public void ResetFloor()
    {
        if (StateMachine.State == GameStates.Playing || StateMachine.State == GameStates.Settings)
        {
            Singleton<TimeScaleController>.Instance.RemoveTimeScale(this);
            SettingsUiController.Instance.SetVisable(false, false);
            StateMachine.ChangeState(GameStates.FloorTransition);
        }
    }

    void Start()
    {
        // Initialize binds this component's handler methods; it must run before any ChangeState,
        // which is why Update returns early while StateMachine is null.
        StateMachine = StateMachine<GameStates>.Initialize(this);
        StateMachine.ChangeState(GameStates.InitialLanguageSelect);
    }
    
    public bool CanControlPlayer()
    {
        // The player is controllable only in Playing or HubWorld, and not while the settings panel
        // is active.
        return !IsPaused() && (StateMachine.State == GameStates.Playing || StateMachine.State == GameStates.HubWorld);
    }
    private void CheckForSettingsMenuInput()
    {
        if (InputController.GetSettingsInput())
        {
            Debug.Log("Entering settings");
            OpenSettings();
        }
    }
    public void OpenPerkUnlockablesLookup()
    {
        QueueCurrentState();
        StateMachine.ChangeState(GameStates.PerkUnlockablesMenu);
    }

    public void OpenPotionUnlockablesLookup()
    {
        QueueCurrentState();
        StateMachine.ChangeState(GameStates.PotionUnlockableMenu);
    }

    private void CheckForMenuInput()
    {
        // Example: with MenuCooldown 0.1 at 60 frames a second, about six frames pass after an
        // overlay closes before input is read again. While the counter runs, no input is checked
        // at all.
        if (_MenuCoolInputCooldownTime > 0)
        {
            _MenuCoolInputCooldownTime -= Time.deltaTime;
        }
        else
        {
            // Overlays only open when a player exists and is idle, so they cannot interrupt an
            // action in progress.
            if(GameInfo.Player != null && GameInfo.Player.IsIdle())
            {
                CheckForJournalMenuInput();
                CheckForSettingsMenuInput();
            }
        }
    }

    public void OpenMenu()
    {
        QueueCurrentState();
        StateMachine.ChangeState(GameStates.Menu);
    }
    
    public void OpenSettings()
    {
        QueueCurrentState();
        StateMachine.ChangeState(GameStates.Settings);
    }
    
    private void CheckForJournalMenuInput()
    {
        if (InputController.GetMenuInput())
        {
            OpenMenu();
        }
    }
    
    /// <summary>
    /// On an empty stack this does nothing and the machine stays in its current state.
    /// </summary>
    public void PopState()
    {
        if (_stateStack.Any())
        {
            Debug.Log("popping state: " + _stateStack.Peek());
            StateMachine.ChangeState(_stateStack.Pop());
        }
    }

    public void QueueCurrentState()
    {
        QueueState(StateMachine.State);
    }
    public void QueueState(GameStates state)
    {
        Debug.Log("queuing state: " + state);
        _stateStack.Push(state);
    }

    public PlayerAvatarData GetLastSelectedPlayerData()
    {
        var selectedCharacterType = Singleton<ProgressController>.Instance.GetLastSelectedCharacter();
        // FirstOrDefault yields null when no avatar matches the saved type.
        return Singleton<ActorFactory>.Instance.PlayerAvatars.FirstOrDefault(a => a.AvatarType == selectedCharacterType);
    }
    
    private void Update()
    {
        // Returns only when both Demo and Demo_ResetOnIdle are off, so idle tracking runs if
        // either flag is set.
        if (StateMachine == null || (!Singleton<ProgressController>.Instance.Demo && !Singleton<ProgressController>.Instance.Demo_ResetOnIdle))
            return;

        // Any input restarts the idle count and skips the reset check for this frame.
        if (Singleton<InputController>.Instance.AnyInput())
        {
            _DemoResetIdleTime = 0;
            return;
        }
        else
        {
            _DemoResetIdleTime += Time.deltaTime;
        }

        // Only these states are reset after idling; transitions, comics and summaries in other
        // states run to completion.
        switch (StateMachine.State)
        {
            case GameStates.HubWorld:
            case GameStates.Playing:
            case GameStates.PostGameLose:
            case GameStates.Menu:
            case GameStates.Settings:
                if (_DemoResetIdleTime >= Singleton<ProgressController>.Instance.Demo_ResetIdleTime)
                {
                    StateMachine.ChangeState(GameStates.DemoReset);
                }

                break;
        }

    }
    
    private void InitialLanguageSelect_Enter()
    {
        var savedLanguageSelected = Singleton<localization.PlungeTextController>.Instance.GetSavedSlectedLanguageSelected();
        // A missing or "default" saved language means no choice has been stored yet.
        if (string.IsNullOrEmpty(savedLanguageSelected) || savedLanguageSelected.Equals("default"))
        {
            // This is the first time this has run
            QueueState(GameStates.StartScreen);
            StateMachine.ChangeState(GameStates.LanguageSelect);
            
            Singleton<MusicController>.Instance.Play(Singleton<CellBlockAssetFactory>.Instance[CellBlockType.None].MusicClip, 1);
        }
        else
        {
            Singleton<localization.PlungeTextController>.Instance.Load(savedLanguageSelected);
            StateMachine.ChangeState(GameStates.StartScreen);
        }
    }

    public void StartLanguageSelection()
    {
        // Pushing the current state makes SelectLanguage return to wherever language selection was
        // opened from.
        QueueCurrentState();
        StateMachine.ChangeState(GameStates.LanguageSelect);
    }
    
    private void LanguageSelect_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.CHANGELANGUAGE);
    }

    public void SelectLanguage(PlungeText localization)
    {
        Singleton<localization.PlungeTextController>.Instance.Load(localization);
        PopState();
    }
    
    private void StartScreen_Enter()
    {
        Singleton<FallStreakEffect>.Instance.Stop();
        
        UiStateController.Instance.SetState(UiStateType.STARTMENU);
        Singleton<StartMenuUiController>.Instance.SetVisable(true);
        CameraStateController.Instance.SetState(CameraStateType.StartScreen);

        Singleton<MusicController>.Instance.Play(Singleton<CellBlockAssetFactory>.Instance[CellBlockType.None].MusicClip, 1);
        _StartScreenInputCooldown = StartScreenInputCooldownTime;
    }

    private void StartScreen_Update()
    {
        // Input is ignored until the cooldown reaches zero; the counter only runs down in the else
        // branch. Example: with StartScreenInputCooldownTime 1, a key held through entering the
        // screen does nothing for about one second.
        if (_StartScreenInputCooldown <= 0 && (InputController.GetConfirmationInput() || Input.anyKey))
        {
            AudioHelper.PlaySfx(Sfx.UiAccept);
            StateMachine.ChangeState(GameStates.CharacterSelection);
        }
        else
        {
            _StartScreenInputCooldown -= Time.deltaTime;
        }
    }

    private void StartScreen_Exit()
    {
        Singleton<StartMenuUiController>.Instance.SetVisable(false);
    }
    
    private void WorldBuildUp_Enter()
    {
        // Runs right after CharacterSelection_Exit, so SelectedPlayerAvatar is set here; the new
        // session must exist before the stats below are added to it.
        Singleton<SessionController>.Instance.StartNewSession();
        Singleton<SessionController>.Instance.CurrentSession.AddStat(new StartSessionStat());
        Singleton<SessionController>.Instance.CurrentSession.AddStat(new SelectedCharacterSessionStat
        {
            Player = SelectedPlayerAvatar.AvatarType
        });
        
        Singleton<TurnController>.Instance.ResetTurns();
        Singleton<FloorController>.Instance.Initialize();
        
        PlayingUiController.Instance.PlayerUiCanvas.FloorCounter.Reset();
        Singleton<PerkStore>.Instance.Init();
        Singleton<PotionStore>.Instance.Reset();
        Singleton<PotionStore>.Instance.SetupPotionSessionPool();

        foreach (var startingPerk in SelectedPlayerAvatar.StartingPerks)
            Singleton<PerkStore>.Instance.Add(startingPerk, true);

        // In the demo, or while IronBlocks is still locked, the run goes to the tutorial. Both
        // tutorial branches enter CellBlockTransitionOut; the only difference is whether the intro
        // comic is initialised first, which that state then plays if the ComicStore reports it
        // queued.
        if (Singleton<ProgressController>.Instance.Demo||
            !Singleton<ProgressController>.Instance.IsCellblockUnlocked(CellBlockType.IronBlocks))
        {
            _NextCellBlock = Singleton<CellBlockController>.Instance.GetFirstCellBlockByType(CellBlockType.Tutorial);
            if (Singleton<ProgressController>.Instance.ShouldSkipComics())
            {
                StateMachine.ChangeState(GameStates.CellBlockTransitionOut);
                return;
            }
            Singleton<ComicStore>.Instance.InitComic(Singleton<ComicStore>.Instance.IntroComic);
            StateMachine.ChangeState(GameStates.CellBlockTransitionOut);
        }
        else
        {
            // Otherwise the run skips the hub straight into IronBlocks or builds the hub,
            // depending on progress settings.
            if (Singleton<ProgressController>.Instance.ShouldSkipHubFloor())
            {
                _NextCellBlock = Singleton<CellBlockController>.Instance.GetFirstCellBlockByType(CellBlockType.IronBlocks);
                StateMachine.ChangeState(GameStates.CellBlockTransitionIn);
            }
            else
            {
                StateMachine.ChangeState(GameStates.HubBuildup);
            }
        }
    }

    private IEnumerator CharacterSelection_Enter()
    {
        Singleton<PerkStore>.Instance.Clear();
        Singleton<MusicController>.Instance.Play(Singleton<CellBlockAssetFactory>.Instance[CellBlockType.None].MusicClip, 1);
        Singleton<FallStreakEffect>.Instance.Play();
        // Cleared so the WaitUntil below only finishes once a character is chosen during this
        // visit.
        SelectedPlayerAvatar = null;

        // Interactive selection happens in a demo configured for it, or when entered via
        // HubToCharacterSelection from the UI button; that intermediate state exists so LastState
        // can tell the two apart.
        if (((Singleton<ProgressController>.Instance.Demo && Singleton<ProgressController>.Instance.Demo_SelectCharacterAtStart) || StateMachine.LastState == GameStates.HubToCharacterSelection))
        {
            Singleton<CharacterSelectionController>.Instance.StartCharacterSelection();
            _firstPlunge = true;
        }
        else if(GameInfo.Player != null)
        {
            // Reuses the surviving player's avatar and refills its health instead of spawning a
            // new one.
            SelectedPlayerAvatar = GameInfo.Player.AvatarData;
            GameInfo.Player.HealthCtrl.HealthPoints.SetToMax();
        }
        else
        {
            // If no avatar matches the saved type this passes null, and the wait below keeps going
            // until SelectCharacter is called with a real avatar.
            SelectCharacter(GetLastSelectedPlayerData());
        }

        yield return new WaitUntil((() => SelectedPlayerAvatar != null));
        StateMachine.ChangeState(GameStates.WorldBuildUp);
    }
    
    public void SelectCharacter(PlayerAvatarData selectedAvatar)
    {
        // Setting this field is what releases the wait in CharacterSelection_Enter, which then
        // moves to WorldBuildUp.
        SelectedPlayerAvatar = selectedAvatar;
        Singleton<ActorFactory>.Instance.SpawnPlayer(SelectedPlayerAvatar);
        CameraStateController.Instance.ResetPosition();
    }
    
    /// <summary>
    /// Only reached after SelectedPlayerAvatar is non-null, which AvatarType below relies on.
    /// </summary>
    private void CharacterSelection_Exit()
    {
        OnCharacterSelected?.Invoke(SelectedPlayerAvatar);
        Singleton<ProgressController>.Instance.CharacterSelected(SelectedPlayerAvatar.AvatarType);
    }
    
    //Called from Button in UI
    public void CharacterSelection()
    {
        StateMachine.ChangeState(GameStates.HubToCharacterSelection);
    }
    
    private void HubToCharacterSelection_Enter()
    {
        StateMachine.ChangeState(GameStates.CharacterSelection);
    }
    
    private IEnumerator HubBuildup_Enter()
    {
        // The coroutine yields on the hub transition; _firstPlunge is cleared only after it
        // finishes.
        yield return HubFloorCtrl.TransitionToHubFloor(_firstPlunge);
        _firstPlunge = false;
        
        Singleton<ProgressController>.Instance.IncrementHudFloorEntered();
        StateMachine.ChangeState(GameStates.HubWorld);
    }

    private IEnumerator HubWorld_Enter()
    {
        // Marking the current cellblock as None makes CellBlockTransitionOut_Enter route the hub
        // exit to CellBlockTransitionIn.
        Singleton<CellBlockController>.Instance.CurrentCellBlockType = CellBlockType.None;
        _NextCellBlock = null;
        _hardMode = false;
        // Paired with the -= in HubWorld_Exit; without it, clearing a floor in a later state would
        // also fire this handler.
        Singleton<FloorController>.Instance.OnFloorCleared += Hubworld_OnFloorCleared;

        // Camera zoom, playing UI and cellblock unlocks wait until the player has landed on the
        // hub floor.
        yield return new WaitUntilPlayerLanded();
        CameraStateController.Instance.StartOverrideMaxZoom(20);
        UiStateController.Instance.SetState(UiStateType.PLAYING);
        
        Singleton<ProgressController>.Instance.LandedOnHoldingBlocks();
        yield return Singleton<ProgressController>.Instance.UnlockPendingCellblocks();
        CameraStateController.Instance.SetState(CameraStateType.Playing);
    }

    private void HubWorld_Update()
    {
        CheckForMenuInput();
    }

    private void HubWorld_Exit()
    {
        CameraStateController.Instance.StopOverridingMaxZoom();
        Singleton<NotificationController>.Instance.ClearNotifications();
        Singleton<FloorController>.Instance.OnFloorCleared -= Hubworld_OnFloorCleared;
        // Stored perks are cleared only when leaving the hub for a cellblock, not when leaving for
        // an overlay such as the menu.
        if (StateMachine.NextState == GameStates.CellBlockTransitionOut)
        {
            Singleton<PerkStore>.Instance.ClearStoredPerks();
        }
    }

    private void Hubworld_OnFloorCleared(FloorInfo floor, bool skipped = false)
    {
        StateMachine.ChangeState(GameStates.CellBlockTransitionOut);
    }

    /// <summary>
    /// Requires a non-null cellblock and an active session; it records the choice and increments
    /// the entry count, and the transition itself starts later when the hub floor is cleared.
    /// </summary>
    public void SetCellblockToTransitionTo(CellBlock cellBlock)
    {
        _NextCellBlock = cellBlock;
        Singleton<SessionController>.Instance.CurrentSession.AddStat(new SelectedCellblockSessionStat
        {
            Cellblock = _NextCellBlock.CellBlockType
        });
        Singleton<ProgressController>.Instance.IncrementCellBlockEntered(_NextCellBlock.CellBlockType);
    }

    public void SetHardMode()
    {
        _hardMode = true;
    }

    private IEnumerator CellBlockTransitionIn_Enter()
    {
        CameraStateController.Instance.SetState(CameraStateType.FloorPlunge);
        // Consumes _NextCellBlock, hard mode and _firstPlunge; _NextCellBlock must be non-null
        // here and is cleared afterwards so a stale cellblock is not re-entered.
        yield return CellblockTranstion.TransitionToCellblock(_NextCellBlock, _hardMode, _firstPlunge);
        _firstPlunge = false;
        Singleton<SessionController>.Instance.CurrentSession.AddStat(new EnteredCellblockSessionStat
        {
            CellBlock = _NextCellBlock.CellBlockType
        });
        _NextCellBlock = null;
        StateMachine.ChangeState(GameStates.Playing);
    }

    private void CellBlockTransitionOut_Enter()
    {
        CameraStateController.Instance.SetState(CameraStateType.FloorPlunge);
        UiStateController.Instance.SetState(UiStateType.NONE);
        // The cellblock being left decides the next state: Tutorial leads to the hub, VoidBlocks
        // to the win sequence, None (leaving the hub) to the cellblock chosen there, and any other
        // to the next cellblock or, in the demo, to DemoCompleted.
        var currentCellblock = Singleton<CellBlockController>.Instance.CurrentCellBlockType;
        if (currentCellblock == CellBlockType.Tutorial)
        {
            Singleton<ProgressController>.Instance.OnCellBlockCompleted(CellBlockType.Tutorial);
        }
        GameStates nextState = GameStates.CellBlockTransitionIn;
        // Runs before routing so a comic tied to the finished cellblock is queued and played ahead
        // of nextState.
        Singleton<ComicStore>.Instance.TryToInitComic(currentCellblock);
        switch (currentCellblock)
        {
            case CellBlockType.Tutorial:
                nextState = GameStates.HubBuildup;
                break;
            case CellBlockType.VoidBlocks:
                nextState = GameStates.PostGameWin;
                break;
            case CellBlockType.None:
                break;
            default:
                if (Singleton<ProgressController>.Instance.Demo)
                {
                    nextState = GameStates.DemoCompleted;
                }
                else
                {
                    _NextCellBlock = Singleton<CellBlockController>.Instance.GetNextCellBlock();
                }
                break;
        }
        // When a comic is queued, the comic state runs first and then forwards to nextState.
        if(Singleton<ComicStore>.Instance.QueuedComic!=null)
        {
            StartComic(nextState);
        }
        else
        {
            StateMachine.ChangeState(nextState);
        }
        
    }

    private void CellBlockTransitionOut_Exit()
    {
        EffectsController.Reset();
    }

    public void StartPerkSelection(OnPerkSelectionStoppedDelegate callback)
    {
        OnPerkSelectionStopped = callback;
        StateMachine.ChangeState(GameStates.SelectingPerk);
    }

    /// <summary>
    /// Adds the perk, notifies the caller, then returns to whatever state was active before
    /// SelectingPerk via LastState rather than the state stack.
    /// </summary>
    public void StopPerkSelection(PerkData selectedPerk)
    {
        Singleton<PerkStore>.Instance.Add(selectedPerk);
        OnPerkSelectionStopped?.Invoke(selectedPerk);
        
        StateMachine.ChangeState(StateMachine.LastState);
    }

    private void SelectingPerk_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.PERKSELECTION);
    }

    /// <summary>
    /// Adds the perk and goes straight to Playing, not back through LastState.
    /// </summary>
    private void PerkSelected(PerkData perk)
    {
        Singleton<PerkStore>.Instance.Add(perk);
        StateMachine.ChangeState(GameStates.Playing);
    }

    private IEnumerator FloorTransition_Enter()
    {
        Debug.Log("FloorTransition_Enter");
        yield return FloorTransition.FloorTransitionFlow();
        StateMachine.ChangeState(GameStates.Playing);
    }

    private void FloorTransition_Exit()
    {
        Debug.Log("FloorTransition_Exit");
    }

    public void TeleportToFloor(FloorPairingData floor)
    {
        _TeleportingFloor = floor;
        StateMachine.ChangeState(GameStates.FloorTeleport);
    }

    /// <summary>
    /// Uses the floor stored by TeleportToFloor; a second call before this runs replaces it.
    /// </summary>
    private IEnumerator FloorTeleport_Enter()
    {
        yield return FloorTeleportTransition.FloorTeleportTransitionFlow(_TeleportingFloor);
        StateMachine.ChangeState(GameStates.Playing);
    }

    public bool IsPaused()
    {
        // Pause state is the settings panel's visibility, not a separate flag.
        return SettingsUiController.Instance.Active;
    }

    public void TogglePause()
    {
        if (IsPaused())
        {
            Singleton<TimeScaleController>.Instance.RemoveTimeScale(this);
            SettingsUiController.Instance.SetVisable(false, false);
        }
        else
        {
            // The zero time scale is registered under this controller so RemoveTimeScale(this) can
            // undo it.
            Singleton<TimeScaleController>.Instance.AddTimeScale(this, 0f);
            SettingsUiController.Instance.SetVisable(true, false);
        }
    }
    
    private void Playing_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.PLAYING);
        CameraStateController.Instance.SetState(CameraStateType.Playing);
        // Playing is re-entered after every floor transition, rewind and teleport, so these
        // subscriptions must be undone in Playing_Exit or handlers would pile up. GameInfo.Player
        // must exist on entry and exit.
        GameInfo.Player.OnActorKilled+=PlayerDestroyed;
        
        Singleton<FloorController>.Instance.OnFloorCleared += Playing_OnFloorCleared;

        if (Singleton<ProgressController>.Instance.Demo_ResetOnIdle)
            _DemoResetIdleTime = 0;
    }

    private void Playing_Update()
    {
        CheckForMenuInput();
        
        Singleton<SessionController>.Instance.PlayTime += Time.deltaTime;

        // Separate from Update, this also counts idle time during play when both demo flags are
        // set.
        if (Singleton<ProgressController>.Instance.Demo && Singleton<ProgressController>.Instance.Demo_ResetOnIdle)
        {
            if (Singleton<InputController>.Instance.AnyInput())
            {
                _DemoResetIdleTime = 0;
            }
            else
            {
                _DemoResetIdleTime += Time.deltaTime;
                if (_DemoResetIdleTime >= Singleton<ProgressController>.Instance.Demo_ResetIdleTime)
                {
                    StateMachine.ChangeState(GameStates.DemoReset);
                }
            }
        }
    }
    private void Playing_Exit()
    {
        GameInfo.Player.OnActorKilled -= PlayerDestroyed;
        Singleton<FloorController>.Instance.OnFloorCleared -= Playing_OnFloorCleared;
    }

    private void PlayerDestroyed(IGridActor actor)
    {
        StateMachine.ChangeState(GameStates.PostGameLose);
    }

    private void Playing_OnFloorCleared(FloorInfo floor, bool skipped = false)
    {
        Singleton<PerkStore>.Instance.OnFloorCleared(floor);
        // Floor numbers are clamped to at least 0 and used as the next floor index. Example: with
        // 5 calculated floors, clearing floor 3 gives index 3 < 5 and a floor transition; clearing
        // floor 5 gives 5, not below 5, so the cellblock ends.
        FloorTransition.NextFloorIndex = Mathf.Max(0, floor.Number);
        if (FloorTransition.NextFloorIndex < Singleton<CellBlockController>.Instance.CalculatedFloors.Length)
        {
            StateMachine.ChangeState(GameStates.FloorTransition);
        }
        else
        {
            StateMachine.ChangeState(GameStates.CellBlockTransitionOut);
        }
    }

    /// <summary>
    /// DemoCompleted and DemoReset differ only in their transition; both tear down the run, destroy
    /// the player and return to the start screen.
    /// </summary>
    private IEnumerator DemoCompleted_Enter()
    {
        yield return DemoTransition.TransitionToCellblock();
        WorldBreakDown();
        
        if (GameInfo.Player != null)
            Destroy(GameInfo.Player.gameObject);
        
        StateMachine.ChangeState(GameStates.StartScreen);
    }


    private IEnumerator DemoReset_Enter()
    {
        yield return DemoTransition.DemoReset();
        WorldBreakDown();

        if (GameInfo.Player != null)
            Destroy(GameInfo.Player.gameObject);
        
        StateMachine.ChangeState(GameStates.StartScreen);    
    }

    private void WorldBreakDown()
    {
        // Emptying the stack stops a later PopState from returning into the torn-down run.
        _stateStack.Clear();
        Singleton<CameraFlip>.Instance.ResetCameraFlip();
        
        Singleton<PerkStore>.Instance.Clear();
        
        Singleton<GameInfo>.Instance.DestroyAllGameObjectsWithTag("Enemy");
        Singleton<GameInfo>.Instance.DestroyAllGameObjectsWithTag("Floor");
        Singleton<GameInfo>.Instance.DestroyAllGameObjectsWithTag("Item");
        Singleton<GameInfo>.Instance.DestroyAllGameObjectsWithTag("Pickup");
        Singleton<GameInfo>.Instance.DestroyAllGameObjectsWithTag("Effect");
    
        Singleton<PlayingUiController>.Instance.PlayerUiCanvas.FloorCounter.Reset();

        Singleton<LightController>.Instance.SetActive(false, 0f);
        
        FloorTransition.ResetCellBlocks();
        
        Singleton<ProgressController>.Instance.GameBreakDown();
        // Passing false kills all running tweens without completing them, so no tween callbacks
        // touch destroyed objects.
        DG.Tweening.DOTween.KillAll(false);
        
        EffectsController.Reset();
    }

    private IEnumerator PostGameLose_Enter()
    {
        // The next run's first descent is treated as a first plunge again.
        _firstPlunge = true;
        EffectsController.StartFade(Color.black, 1);
        Singleton<SessionController>.Instance.CurrentSession.AddStat(new EndSessionStat
        {
            CellblockType = Singleton<CellBlockController>.Instance.CurrentCellBlockType,
            Floor = Singleton<FloorController>.Instance.CurrentFloor.Number,
            TurnsTaken = Singleton<TurnController>.Instance.turnNumber,
            PlayTime = Singleton<SessionController>.Instance.PlayTime,
            Type = EndSessionStat.EndSessionType.Killed
        });
        Singleton<ProgressController>.Instance.OnGameCompletedUnsuccessfully();
        UiStateController.Instance.SetState(UiStateType.ENDGAMESUMMARY_FAILED);
        // Waits for the summary to be dismissed, or, in the demo, for an idle reset already
        // pending from Update so the summary does not hold it up.
        yield return new WaitUntil(
            () => UiStateController.Instance.Current != UiStateType.ENDGAMESUMMARY_FAILED ||
                  Singleton<ProgressController>.Instance.Demo && StateMachine.NextState == GameStates.DemoReset
            );
        
        yield return new WaitForSeconds(1);

        if (Singleton<ProgressController>.Instance.Demo)
        {
            StateMachine.ChangeState(GameStates.DemoReset);
        }
        else
        {
            // Outside the demo the run is torn down and a new character selection starts; the fade
            // from black is started after the state change.
            WorldBreakDown();
            Singleton<PerkStore>.Instance.Clear();
            StateMachine.ChangeState(GameStates.CharacterSelection);
            EffectsController.StartFadeFromBlack(0);
        }
    }

    private IEnumerator PostGameWin_Enter()
    {
        yield return CellblockTranstion.StartFreeFallTransition();
        
        Singleton<SessionController>.Instance.CurrentSession.AddStat(new EndSessionStat
        {
            CellblockType = Singleton<CellBlockController>.Instance.CurrentCellBlockType,
            Floor = Singleton<FloorController>.Instance.CurrentFloor.Number,
            TurnsTaken = Singleton<TurnController>.Instance.turnNumber,
            PlayTime = Singleton<SessionController>.Instance.PlayTime,
            Type = EndSessionStat.EndSessionType.Completed
        });
        Singleton<ProgressController>.Instance.OnGameCompletedSuccessfully(GameInfo.Player);
        // The summary appears after PostGameWin_TimeBeforeEndSummary seconds and credits start
        // PostGameWin_TimeAfterEndSummary seconds after it is dismissed; with the defaults of 1,
        // that is one second each.
        yield return new WaitForSeconds(PostGameWin_TimeBeforeEndSummary);
        UiStateController.Instance.SetState(UiStateType.ENDGAMESUMMARY_SUCCESS);
        yield return new WaitUntil(() => UiStateController.Instance.Current != UiStateType.ENDGAMESUMMARY_SUCCESS);
        yield return new WaitForSeconds(PostGameWin_TimeAfterEndSummary);
        StateMachine.ChangeState(GameStates.Credits);
    }

    private IEnumerator Settings_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.SETTINGS);
        // to avoid hitting cancel, which is mapped to the same button as settings
        yield return new WaitForSeconds(.1f);
    }

    private void Settings_Exit()
    {
        _MenuCoolInputCooldownTime = MenuCooldown;

        SettingsUiController.Instance.SetVisable(false, false);
    }
    
    private IEnumerator Menu_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.MENU);
        // to avoid hitting cancel, which is mapped to the same button as settings
        yield return new WaitForSeconds(.1f);
    }

    private void Menu_Update()
    {
        // Pressing menu again closes the menu by returning to the state saved when it opened.
        if(InputController.GetMenuInput())
        {
            PopState();
        }
    }

    private void Menu_Exit()
    {
        _MenuCoolInputCooldownTime = MenuCooldown;
    }

    private void PerkUnlockablesMenu_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.UNLOCKABLEPERKSMENU);
    }

    private void PotionUnlockableMenu_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.UNLOCKABLEPOTIONSMENU);
    }

    public void StartDepositingPerk(OnPerkDepositingStoppedDelegate callback)
    {
        OnPerkDepositingStopped = callback;
        StateMachine.ChangeState(GameStates.DepositingPerk);
    }

    public void StopDepositingPerk(PerkData selectedPerk = null)
    {
        Singleton<PerkStore>.Instance.Deposit(selectedPerk);
        OnPerkDepositingStopped?.Invoke(selectedPerk);
        
        StateMachine.ChangeState(StateMachine.LastState);
    }

    private void DepositingPerk_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.PERKDEPOSIT);
    }

    public void StartWithdrawingPerk(OnPerkWithdrawingStoppedDelegate callback)
    {
        OnPerkWithdrawingStopped = callback;
        StateMachine.ChangeState(GameStates.WithdrawingPerk);
    }

    /// <summary>
    /// Only a non-null perk is moved from storage into the run; a null still notifies the caller
    /// and returns to LastState.
    /// </summary>
    public void StopWithdrawingPerk(PerkData selectedPerk = null)
    {
        if (selectedPerk != null)
        {
            Singleton<PerkStore>.Instance.Add(selectedPerk);
            Singleton<ProgressController>.Instance.RemoveStoredPerk(selectedPerk.Id);
        }
        OnPerkWithdrawingStopped?.Invoke(selectedPerk);
        
        StateMachine.ChangeState(StateMachine.LastState);
    }

    private void WithdrawingPerk_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.PERKWITHDRAWL);
    }

    public void StartComic(GameStates nextState)
    {
        _NextStateAfterComic = nextState;
        StateMachine.ChangeState(GameStates.Comic);
    }
    
    private IEnumerator Comic_Enter()
    {
        Singleton<ComicStore>.Instance.StartComic();
        UiStateController.Instance.SetState(UiStateType.NONE);
        CameraStateController.Instance.SetState(CameraStateType.Comic);
        // The two waits run back to back, so the comic UI appears after their sum, 2 seconds with
        // the defaults. The state then holds until the UI leaves the COMIC state.
        yield return new WaitForSeconds(ComicStreakWaitTime);
        yield return new WaitForSeconds(ComicUiWaitTime);
        UiStateController.Instance.SetState(UiStateType.COMIC);
        yield return new WaitUntil(() => UiStateController.Instance.Current != UiStateType.COMIC);
        StateMachine.ChangeState(_NextStateAfterComic);
    }

    private void Comic_Exit()
    {
        
    }
    
    private IEnumerator StreakLeaderboard_Enter()
    {
        // The leaderboard UI is shown only after the server update coroutine finishes.
        yield return Singleton<ScoreBoardController>.Instance.UpdateFromServer();
        UiStateController.Instance.SetState(UiStateType.STREAKLEADERBOARD);
    }

    private void StreakLeaderboard_Exit()
    {
        _MenuCoolInputCooldownTime = MenuCooldown;
    }

    public void OpenStreakLeaderboard()
    {
        QueueCurrentState();
        StateMachine.ChangeState(GameStates.StreakLeaderboard);
    }

    public void OpenFeedbackWindow()
    {
        // Feedback can only be opened from Playing; elsewhere the call does nothing.
        if (StateMachine.State == GameStates.Playing)
            StateMachine.ChangeState(GameStates.FeedbackSubmission);
    }

    private void FeedbackSubmission_Enter()
    {
        // Freezes time under this controller's key; FeedbackSubmission_Exit removes it.
        Singleton<TimeScaleController>.Instance.AddTimeScale(this, 0.0f);
        UiStateController.Instance.SetState(UiStateType.FEEDBACKSUBMISSION);
    }

    private void FeedbackSubmission_Exit()
    {
        _MenuCoolInputCooldownTime = MenuCooldown;
        Singleton<TimeScaleController>.Instance.RemoveTimeScale(this);
    }

    public void ToggleCredits()
    {
        // Only starts credits from Playing or HubWorld; from any other state it does nothing.
        if (StateMachine.State == GameStates.Playing || StateMachine.State == GameStates.HubWorld)
        {
            StateMachine.ChangeState(GameStates.Credits);
        }
    }
    
    private IEnumerator Credits_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.CREDITS);
        yield return new WaitUntil(() => UiStateController.Instance.Current != UiStateType.CREDITS);
        StateMachine.ChangeState(GameStates.PostCredits);
    }
    
    private IEnumerator PostCredits_Enter()
    {
        UiStateController.Instance.SetState(UiStateType.TURBOSLAMMERTRANSITION);
        yield return new WaitUntil(() => UiStateController.Instance.Current != UiStateType.TURBOSLAMMERTRANSITION);
        // After the closing transition the run is torn down and a new character selection starts.
        WorldBreakDown();
        Singleton<PerkStore>.Instance.Clear();
        StateMachine.ChangeState(GameStates.CharacterSelection);
    }

    private IEnumerator ReturnToHoldingBlocks_Enter()
    {
        _firstPlunge = true;
        EffectsController.StartFade(Color.black, .5f);
        yield return new WaitForSeconds(.5f);
        CameraStateController.Instance.ResetPosition();
        WorldBreakDown();
        Singleton<PerkStore>.Instance.Clear();
        // GameInfo.Player must be non-null here.
        Destroy(GameInfo.Player.gameObject);
        yield return new WaitForSeconds(.1f);
        EffectsController.StartFadeFromBlack(0);
        StateMachine.ChangeState(GameStates.CharacterSelection);
    }

    private IEnumerator ExitGame_Enter()
    {
        // Progress is saved before the fade; Application.Quit has no effect when running inside
        // the Unity editor.
        Singleton<ProgressController>.Instance.SaveProgress();
        EffectsController.StartFade(Color.black, .5f);
        yield return new WaitForSeconds(.5f);
        Application.Quit();
    }
    
    public void RewindFloor()
    {
        // Rewinding is only accepted while Playing, and the state returns to Playing once
        // FloorRewind finishes.
        if (StateMachine.State == GameStates.Playing)
            StateMachine.ChangeState(GameStates.RewindFloor);
    }

    private IEnumerator RewindFloor_Enter()
    {
        yield return FloorTransition.FloorRewind();
        StateMachine.ChangeState(GameStates.Playing);
    }
}
