/*
 * The objects that run the game's flow: the master state machine with its transitions, the game
 * info, progress and save, sessions, the streak leaderboard, comics, character selection, time
 * scale, messages, music and sound, and the text of the selected language.
 */
using _DataPersistance.Plunge;
using _ServerCom;
using input.remapping;
using localization;
using UnityEngine;

public static class Managers
{
    public static void Build(BootScene scene, string leaderboardAddress)
    {
        var data = scene.Data;

        // Save and settings first: other scripts read them in their Awake.
        BootScene.Add<ProgressionController>(scene.Object("ProgressionController"));
        BootScene.Add<InputRemapController>(scene.Object("InputRemapController"));
        BootScene.Add<PlungeTextController>(scene.Object("PlungeTextController")).Languages.AddRange(data.Languages);
        BootScene.Add<AudioController>(scene.Object("AudioController"));
        BootScene.Add<MusicController>(scene.Object("MusicController"));

        var gameInfo = BootScene.Add<GameInfo>(scene.Object("GameInfo"));
        gameInfo.GameStatsData = data.GameStats;
        gameInfo.MainSfxLib = data.Sfx;

        var game = scene.Object("MasterGameStateController");
        var master = BootScene.Add<MasterGameStateController>(game);
        master.FloorTransition = BootScene.Add<FloorTransition>(game);
        master.FloorTeleportTransition = BootScene.Add<FloorTeleportTranstion>(game);
        master.HubFloorCtrl = BootScene.Add<HubFloorController>(game);
        master.HubFloorCtrl.HubFloorPairingData = data.HubFloor;
        master.HubFloorCtrl.UnlockablesPairingData = data.HubFloor;
        master.CellblockTranstion = BootScene.Add<CellblockTransition>(game);
        master.DemoTransition = BootScene.Add<DemoTransition>(game);
        scene.Master = master;

        // The hub is reached at the start of every run once Iron Blocks is open; the debug hotkeys are
        // on, as their Awake turns them off outside a development build.
        var progress = BootScene.Add<ProgressController>(scene.Object("ProgressController"));
        progress.ShouldSkipHub = false;
        // The streak leaderboard is on; ProgressController.Awake turns it off outside a development build.
        progress.LeaderBoardEnabled = true;
        BootScene.Add<DebugController>(scene.Object("DebugController")).DebugControls = true;
        BootScene.Add<SessionController>(scene.Object("SessionController"));
        BootScene.Add<ScoreBoardController>(scene.Object("ScoreBoardController"));
        var server = BootScene.Add<PlungeStreakServerProvider>(scene.Object("PlungeStreakServerProvider"));
        if (!string.IsNullOrEmpty(leaderboardAddress))
            server.ServerAddress = leaderboardAddress;
        BootScene.Add<FeedbackExporter>(scene.Object("FeedbackExporter"));

        var comics = BootScene.Add<ComicStore>(scene.Object("ComicStore"));
        comics.IntroComic = data.IntroComic;
        comics.Comics.AddRange(data.Comics);

        var selection = scene.Object("CharacterSelectionController");
        var characterSelection = BootScene.Add<CharacterSelectionController>(selection);
        characterSelection.BelowSocket = scene.Object("Below", selection.transform);
        characterSelection.BelowSocket.transform.localPosition = new Vector3(0, -10, 0);
        characterSelection.centerSocket = scene.Object("Center", selection.transform);
        characterSelection.AboveSocket = scene.Object("Above", selection.transform);
        characterSelection.AboveSocket.transform.localPosition = new Vector3(0, 10, 0);

        BootScene.Add<TimeScaleController>(scene.Object("TimeScaleController"));
        BootScene.Add<MessageController>(scene.Object("MessageController"));
        BootScene.Add<EventController>(scene.Object("EventController"));
        BootScene.Add<ActionQueueController>(scene.Object("ActionQueueController"));
    }
}
