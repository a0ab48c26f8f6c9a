/*
 * The game's flow from the boot scene: the language screen, the hub and its exits, the cellblocks
 * and floors, the ends of a run, quitting and the demo.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static MasterGameStateController;

public class FlowTests
{
    static MasterGameStateController Master => Singleton<MasterGameStateController>.Instance;

    static GameStates State => Scene.State;

    static string SaveText(string folder) =>
        string.Join("\n", Directory.GetFiles(folder).Select(File.ReadAllText));

    /// <summary>Runs frames until the condition holds, failing with the status line otherwise.</summary>
    static void Until(System.Func<bool> condition, float seconds)
    {
        Assert.True(Scene.RunUntil(condition, seconds), Status());
    }

    static string Status() => new BootScene().Status();

    static bool Landed(GameStates state) =>
        State == state && GameInfo.Player != null && !GameInfo.Player.IsPlunging();

    /// <summary>
    /// Leaves the current floor the way its exit does. The floor's enemies are taken off first, so
    /// that these tests rest on the flow alone.
    /// </summary>
    static void LeaveFloor()
    {
        var floor = Singleton<FloorController>.Instance.CurrentFloor;
        foreach (var enemy in floor.Enemies)
            Object.Destroy(enemy.gameObject);
        floor.Enemies.Clear();
        floor.LeaveFloor();
    }

    /// <summary>Clears every Tutorial floor and closes its comic, up to the hub.</summary>
    static void PlayTutorialToHub()
    {
        for (int i = 0; i < 10 && !Landed(GameStates.HubWorld); i++)
        {
            Until(() => Landed(GameStates.Playing) || State == GameStates.Comic || Landed(GameStates.HubWorld), 60);
            if (State == GameStates.Playing)
                LeaveFloor();
            else if (State == GameStates.Comic)
                Scene.Press(KeyCode.Return);
            Engine.Run(0.5f);
        }
        Until(() => Landed(GameStates.HubWorld) && Singleton<ProgressController>.Instance.IsCellblockUnlocked(CellBlockType.IronBlocks), 30);
    }

    static string s_TutorialSave;

    /// <summary>A save folder that has played the Tutorial to the hub; played once, then copied.</summary>
    static string TutorialSave()
    {
        if (s_TutorialSave == null)
        {
            var played = Scene.NewSaveFolder();
            Scene.BootToPlaying(played);
            PlayTutorialToHub();
            s_TutorialSave = played;
        }
        var save = Scene.NewSaveFolder();
        foreach (var file in Directory.GetFiles(s_TutorialSave))
            File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
        return save;
    }

    /// <summary>A new start with a save that has played the Tutorial: the start screen leads to the hub.</summary>
    static string BootToHub()
    {
        var save = TutorialSave();
        Scene.Boot(save);
        Engine.Run(1.5f);
        Scene.Press(KeyCode.Return);
        Until(() => Landed(GameStates.HubWorld), 30);
        Engine.Run(1);
        return save;
    }

    /// <summary>
    /// Slides the player in a straight line onto the given tile with the diagonal key that leads
    /// there. A newly opened exit holds a slide off for its first turn, so the key is pressed again
    /// once the player stands next to it.
    /// </summary>
    static void SlideTo(TileBase target)
    {
        var from = (TileBase)GameInfo.Player.DominateSpace;
        var key = target.Row < from.Row ? KeyCode.Q
            : target.Row > from.Row ? KeyCode.D
            : target.Column < from.Column ? KeyCode.E
            : KeyCode.A;
        for (int i = 0; i < 2 && !target.OccupiedActors.Contains(GameInfo.Player); i++)
            Scene.Press(key, 0.5f);
    }

    /// <summary>Opens Settings with Escape and confirms the given button with Return.</summary>
    static void SettingsButton(System.Func<SettingsCanvas, SelectableElement> button)
    {
        Scene.Press(KeyCode.Escape, 0.5f);
        Assert.Equal(GameStates.Settings, State);
        button(Object.FindObjectsOfType<SettingsCanvas>().First()).Select();
        Scene.Press(KeyCode.Return, 0.5f);
    }

    static CellBlockEntranceTile IronBlocksEntrance() =>
        Singleton<FloorController>.Instance.CurrentFloor.GetComponentsInChildren<CellBlockEntranceTile>().First(t => t.CellBlockToEnter == CellBlockType.IronBlocks);

    static T HubTile<T>() where T : TileBase =>
        Singleton<FloorController>.Instance.CurrentFloor.GetComponentsInChildren<T>().First();

    /// <summary>
    /// Confirms the screens up to play; in a development build the cellblock's checkpoint choice
    /// comes up as well, and its "Start" button is clicked.
    /// </summary>
    static void ToPlaying()
    {
        for (int i = 0; i < 8 && !Landed(GameStates.Playing); i++)
        {
            var start = Object.FindObjectsOfType<CheckpointSelectionItemModule>().FirstOrDefault(e => e.TextField.text == "Start");
            if (start != null)
                start.Button.onClick.Invoke();
            Scene.Press(KeyCode.Return);
        }
        Assert.True(Scene.RunUntil(() => Landed(GameStates.Playing)));
    }

    [Fact]
    public void LanguageScreenPicksTheSecondLanguageAndCtrlLAndSettingsReopenIt()
    {
        Engine.DevelopmentBuild = true;
        try
        {
            Scene.Boot();
            Assert.Equal(GameStates.LanguageSelect, State);
            var shown = localization.LocalizationUiController.Instance.LanguageText;
            Assert.Equal("en", shown.text);
            Scene.Press(KeyCode.RightArrow, 0.2f);
            Assert.Equal("es", shown.text);
            Scene.Press(KeyCode.Return);
            Assert.Equal(GameStates.StartScreen, State);
            Assert.Equal("es", Singleton<localization.PlungeTextController>.Instance.GetSavedSlectedLanguageSelected());
            Assert.False(localization.LocalizationUiController.Instance.Active);

            ToPlaying();
            Engine.PressKeys(KeyCode.LeftControl, KeyCode.L);
            Engine.Run(0.5f);
            Assert.Equal(GameStates.LanguageSelect, State);
            Assert.Equal("en", shown.text);
            Scene.Press(KeyCode.Return);
            Assert.Equal(GameStates.Playing, State);
            Assert.Equal("en", Singleton<localization.PlungeTextController>.Instance.Current.Language);

            SettingsButton(settings => settings.ChangeLanguageButton);
            Assert.Equal(GameStates.LanguageSelect, State);
            Scene.Press(KeyCode.Return);
            Assert.Equal(GameStates.Settings, State);
        }
        finally
        {
            Engine.DevelopmentBuild = false;
        }
    }

    [Fact]
    public void AfterTheTutorialTheHubIsReachedAndEachNewRunStartsThere()
    {
        var save = Scene.NewSaveFolder();
        Scene.BootToPlaying(save);
        PlayTutorialToHub();
        Assert.Equal(CellBlockType.None, Singleton<CellBlockController>.Instance.CurrentCellBlockType);

        Scene.Boot(save);
        Engine.Run(1.5f);
        Scene.Press(KeyCode.Return);
        Until(() => Landed(GameStates.HubWorld), 30);
        Assert.True(IronBlocksEntrance().IsUnlocked());
    }

    [Fact]
    public void HubEntranceLeadsIntoIronBlocksAndEachFloorCountsAndSaves()
    {
        var save = BootToHub();
        SlideTo(IronBlocksEntrance());
        Until(() => Landed(GameStates.Playing), 30);
        Assert.Equal(CellBlockType.IronBlocks, Singleton<CellBlockController>.Instance.CurrentCellBlockType);
        // Floor 1, or the stockpile floor (-1) before it when perks are stored.
        var first = Singleton<FloorController>.Instance.CurrentFloor.Number;
        Assert.Contains(first, new[] { 1, -1 });

        File.Delete(Directory.GetFiles(save).Single());
        LeaveFloor();
        Until(() => Landed(GameStates.Playing), 30);
        var next = Singleton<FloorController>.Instance.CurrentFloor.Number;
        Assert.Equal(first == 1 ? 2 : 1, next);
        Assert.Equal(next.ToString(), Singleton<PlayingUiController>.Instance.PlayerUiCanvas.FloorCounter.CountText.text);
        Assert.Single(Directory.GetFiles(save));
    }

    [Fact]
    public void HubCharacterSelectionExitOpensTheSelectionAndThePickStartsTheRun()
    {
        var save = BootToHub();
        Singleton<ProgressController>.Instance.UnlockPending("billiemale", UnlockableType.Character);
        SlideTo(HubTile<CharacterSelectionEntranceTile>());
        Until(() => UiStateController.Instance.Current == UiStateType.CHARACTERSELECTION, 10);
        Assert.Equal(GameStates.CharacterSelection, State);
        Assert.True(GameInfo.Player == null);

        // The camera looks on the characters, and the pad's d-pad moves along the bar to the other
        // unlocked one, past which the locked ones stop it.
        Engine.Run(1);
        var center = Singleton<CharacterSelectionController>.Instance.centerSocket.transform.position;
        Assert.InRange(Vector2.Distance(Camera.main.transform.position, center), 0, 1.5f);
        var pad = new InControl.InputDevice("Pad");
        InControl.InputManager.AttachDevice(pad);
        try
        {
            for (int i = 0; i < 2; i++)
            {
                pad.Press(InControl.InputControlType.DPadRight);
                Engine.Run(1);
            }
        }
        finally
        {
            InControl.InputManager.DetachDevice(pad);
        }
        var header = Object.FindObjectOfType<CharacterSelectionHeaderModule>();
        Assert.Equal(Singleton<ActorFactory>.Instance.PlayerAvatars.First(a => a.Id == "billiemale").AvatarName, header.NameText.text);

        Scene.Press(KeyCode.Return);
        Until(() => Landed(GameStates.HubWorld), 30);
        Assert.Equal(PlayerAvatars.BaseMale, GameInfo.Player.AvatarData.AvatarType);
        Scene.Boot(save);
        Engine.Run(1.5f);
        Scene.Press(KeyCode.Return);
        Until(() => Landed(GameStates.HubWorld), 30);
        Assert.Equal(PlayerAvatars.BaseMale, GameInfo.Player.AvatarData.AvatarType);
    }

    [Fact]
    public void HubCreditsTileRollsTheCreditsAndTheSignsAndStartsANewRun()
    {
        BootToHub();
        SlideTo(HubTile<HardModeEntranceTile>());
        Assert.False(HubTile<HardModeEntranceTile>().IsUnlocked());
        SlideTo(HubTile<CreditsTile>());
        Until(() => State == GameStates.Credits, 10);
        Until(() => State == GameStates.PostCredits, 60);
        Until(() => Landed(GameStates.HubWorld), 60);
    }

    /// <summary>
    /// Where a move from the tile leads, as the player's slide goes: the tile the slide stops on in
    /// the hub, or null where the move strikes what stands next to it or runs onto an open exit and
    /// leaves. The player's own tile counts as clear.
    /// </summary>
    static TileBase HubSlide(TileBase from, Direction direction)
    {
        var here = from;
        while (here.GetTileInLane(direction, 1) is TileBase next && next.CanMoveInto(direction, true, true)
            && !next.OccupiedActors.Any(a => !(a is GridPlayerController) && !a.CanShareTile()))
        {
            here = next;
            if (here.ShouldStopPlayerSlide(GameInfo.Player))
                return null;
        }
        return here == from ? null : here;
    }

    [Fact]
    public void FromEveryTileWhereASlideStopsInTheHubSlidesThatStayInItLeadToWhereTheVendorIsStruck()
    {
        BootToHub();
        var spawn = (TileBase)GameInfo.Player.DominateSpace;
        // On the first move the open exits hold a slide off, so it stops beside them; from the next
        // turn on a slide runs onto them.
        var first = Scene.Moves.Select(m => HubSlide(spawn, m.direction)).Where(t => t != null).Append(spawn).ToList();
        Scene.Press(KeyCode.Q);
        HashSet<TileBase> Reached(IEnumerable<TileBase> starts)
        {
            var reached = starts.ToHashSet();
            var open = new Queue<TileBase>(reached);
            while (open.Count > 0)
            {
                var stop = open.Dequeue();
                foreach (var (_, direction) in Scene.Moves)
                    if (HubSlide(stop, direction) is TileBase next && reached.Add(next))
                        open.Enqueue(next);
            }
            return reached;
        }
        bool StrikesVendor(TileBase tile) => Scene.Moves.Any(m => tile.GetTileInLane(m.direction, 1)?.OccupiedActors.Any(a => a is PerkVendor) == true);
        foreach (var stop in Reached(first))
            Assert.True(Reached(new[] { stop }).Any(StrikesVendor), stop.Row + "," + stop.Column);
    }

    [Fact]
    public void DeathShowsTheFailureSummaryAndConfirmStartsANewRun()
    {
        Scene.BootToPlaying();
        var player = GameInfo.Player;
        player.CheatDeathChances = 0;
        player.StartCoroutine(player.ApplyDamage(100, null));
        Until(() => UiStateController.Instance.Current == UiStateType.ENDGAMESUMMARY_FAILED, 10);
        Assert.Equal(GameStates.PostGameLose, State);
        Scene.Press(KeyCode.Return);
        ToPlaying();
        Assert.NotSame(player, GameInfo.Player);
    }

    [Fact]
    public void WinSavesShowsTheSuccessSummaryThenCreditsAndHardModeOpensInTheNextRun()
    {
        var save = BootToHub();
        Master.StateMachine.ChangeState(GameStates.PostGameWin);
        Until(() => UiStateController.Instance.Current == UiStateType.ENDGAMESUMMARY_SUCCESS, 10);
        Assert.Contains("CompletedGameSuccessfullyStat", SaveText(save));
        Scene.Press(KeyCode.Return);
        Until(() => State == GameStates.Credits, 10);
        Until(() => Landed(GameStates.HubWorld), 120);

        var hardMode = HubTile<HardModeEntranceTile>();
        Assert.True(hardMode.IsUnlocked());
        SlideTo(hardMode);
        Until(() => Landed(GameStates.Playing), 30);
        Assert.True(Singleton<CellBlockController>.Instance.HardModeActive);
        Assert.Equal(CellBlockType.IronBlocks, Singleton<CellBlockController>.Instance.CurrentCellBlockType);
    }

    [Fact]
    public void ReturnToTheHoldingBlocksEndsTheRunInTheHub()
    {
        BootToHub();
        SlideTo(IronBlocksEntrance());
        Until(() => Landed(GameStates.Playing), 30);

        SettingsButton(settings => settings.ReturnToHubworldButton);
        Until(() => Landed(GameStates.HubWorld), 30);
    }

    [Fact]
    public void ExitGameSavesAndQuits()
    {
        var save = Scene.NewSaveFolder();
        Scene.BootToPlaying(save);
        File.Delete(Directory.GetFiles(save).Single());
        SettingsButton(settings => settings.ExitGameButton);
        Scene.Press(KeyCode.Return, 0.1f);
        Until(() => Engine.QuitRequested, 5);
        Assert.Single(Directory.GetFiles(save));
    }

    [Fact]
    public void DemoEndsAfterTheFirstCellblockPastTheTutorialAndWipesTheSave()
    {
        BootToHub();
        SlideTo(IronBlocksEntrance());
        Until(() => Landed(GameStates.Playing), 30);
        Singleton<ProgressController>.Instance.Demo = true;
        for (int i = 0; i < 10 && State != GameStates.DemoCompleted; i++)
        {
            if (State == GameStates.Comic)
                Scene.Press(KeyCode.Return);
            else
                LeaveFloor();
            Until(() => Landed(GameStates.Playing) || UiStateController.Instance.Current == UiStateType.COMIC || State == GameStates.DemoCompleted, 30);
        }
        Assert.Equal(GameStates.DemoCompleted, State);
        Until(() => Singleton<EndDemoUiController>.Instance.Active, 10);
        Until(() => State == GameStates.StartScreen, 30);
        Assert.False(Singleton<ProgressController>.Instance.IsCellblockUnlocked(CellBlockType.IronBlocks));
    }

    [Fact]
    public void DemoIdleResetGoesBackToTheStartScreenWithAFreshSave()
    {
        var save = Scene.NewSaveFolder();
        Scene.BootToPlaying(save);
        Singleton<ProgressController>.Instance.Demo = true;
        Singleton<ProgressController>.Instance.Demo_ResetOnIdle = true;
        Until(() => State == GameStates.StartScreen, 60);
        Assert.True(GameInfo.Player == null);
        Assert.Null(Singleton<localization.PlungeTextController>.Instance.GetSavedSlectedLanguageSelected());
    }
}
