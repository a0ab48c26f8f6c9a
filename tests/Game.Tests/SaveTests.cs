/*
 * Saved progress: the stats' round trip through the save file, a run's progress kept across a
 * restart, erase from Settings, the unlock rules with their notifications, and the run's session
 * stats.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using _DataPersistance;
using _DataPersistance.Plunge;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests use the singleton ProgressController, or fresh ProgressionController components, against
/// save folders made by the Scene helper.
/// </summary>
public class SaveTests
{
    static ProgressController Progress => ProgressController.Instance;

    /// <summary>
    /// The round trip test reads this file directly after pointing the persistent data path at a
    /// new folder.
    /// </summary>
    static string SaveFile => Path.Combine(Application.persistentDataPath, "progress.dat");

    /// <summary>Sets every public field of a stat (and of a Streak in it) to a value other than its default.</summary>
    static object Fill(object target)
    {
        // Only public instance fields are filled; properties and private fields keep their
        // defaults and are not exercised by the round trip.
        foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Nullable fields are filled through their underlying type, so an int? gets 7 just
            // like an int.
            var type = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
            if (type == typeof(int)) field.SetValue(target, 7);
            else if (type == typeof(bool)) field.SetValue(target, true);
            else if (type == typeof(string)) field.SetValue(target, field.Name + "-value");
            else if (type == typeof(DateTime)) field.SetValue(target, new DateTime(2024, 5, 6, 7, 8, 9));
            else if (type.IsEnum) field.SetValue(target, Enum.GetValues(type).GetValue(1));
            else if (type == typeof(StreakStat.Streak)) field.SetValue(target, Fill(new StreakStat.Streak()));
            else if (typeof(IList).IsAssignableFrom(type))
            {
                // A list field gets a new instance of its own type holding one item: strings
                // become "item", other item types are created and filled recursively.
                var list = (IList)Activator.CreateInstance(type);
                var item = type.GetGenericArguments()[0];
                list.Add(item == typeof(string) ? "item" : Fill(Activator.CreateInstance(item)));
                field.SetValue(target, list);
            }
            else throw new InvalidOperationException("no sample value for " + field.Name);
        }
        // Returning the same object lets calls nest, as in the Streak and list branches.
        return target;
    }

    [Fact]
    public void EveryStatComesBackFromTheSaveIntoAFreshProgressionController()
    {
        // The save path is pointed at a fresh folder before anything writes, so only this test's
        // stats are in the file.
        Engine.Reset();
        Engine.PersistentDataPath = Scene.NewSaveFolder();
        var saving = new GameObject("save").AddComponent<ProgressionController>();
        // Gathers every concrete Stat subclass whose name maps back to itself through GetStatType;
        // requiring at least 22 makes a lookup that finds too few types fail.
        var statTypes = typeof(Stat).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(Stat)) && !t.IsAbstract && t.Name.GetStatType() == t).ToList();
        Assert.True(statTypes.Count >= 22);
        foreach (var type in statTypes)
            saving.AddStat((Stat)Fill(Activator.CreateInstance(type)));
        saving.SaveProgress();
        // In the parsed save, each stat type's name keys an array whose first entry is compared
        // below.
        var saved = JObject.Parse(File.ReadAllText(SaveFile));

        Engine.Reset();
        // The loading controller is a new component created after a second reset, distinct from
        // the saving one.
        var loading = new GameObject("load").AddComponent<ProgressionController>();
        loading.LoadProgress();
        var streak = loading.GetStat<StreakStat>();
        Assert.Equal(7, streak.Current.Count);
        // The nested Streak objects are checked by hand: Count 7 and the filled id StreakId-value
        // come back in one pending update.
        Assert.Equal("StreakId-value", streak.PendingServerUpdates.Single().StreakId);
        foreach (var type in statTypes)
        {
            // GetStat<T>() is generic, so it is reached through reflection as the parameterless
            // overload, closed over each stat type in turn.
            var stat = (Stat)typeof(ProgressionController).GetMethod("GetStat", Type.EmptyTypes).MakeGenericMethod(type).Invoke(loading, null);
            Assert.True(stat != null, type.Name);
            // Each loaded stat is serialized again and compared deeply with its saved entry; the
            // message carries the stat's JSON to show any differing field.
            Assert.True(JToken.DeepEquals(saved[type.Name][0], stat.ToJObject()), type.Name + ": " + stat.ToJObject());
        }
    }

    [Fact]
    public void ARunsProgressIsKeptAcrossARestartAndEraseFromSettingsWipesIt()
    {
        // All three boots share this folder, so each later boot sees what the earlier ones wrote.
        var save = Scene.NewSaveFolder();
        Scene.BootToPlaying(save);
        Progress.OnEnemyKilled(EnemyType.Alpha);
        // Forcing PostGameLose ends the run as a loss; one Engine.Step lets the state change run.
        MasterGameStateController.Instance.StateMachine.ChangeState(MasterGameStateController.GameStates.PostGameLose);
        Engine.Step();

        // Rebooting on the same folder loads the progress: Tutorial floor 1 reached, one Alpha
        // kill, one unsuccessful game, a last selected character and a streak with an end time.
        Scene.Boot(save);
        Assert.Equal(1, Progress.GetStat<FurthestFloorReachedStat>(s => s.CellBlock == CellBlockType.Tutorial).FloorNumberReached);
        Assert.Equal(1, Progress.GetStat<EnemyTypeKilledStat>(s => s.Type == EnemyType.Alpha).Count);
        Assert.Equal(1, Progress.GetStat<CompletedGameUnsuccessfully>().Count);
        Assert.NotNull(Progress.GetStat<LastSelectedCharacterStat>());
        Assert.NotEmpty(Progress.GetFullUnlocks(UnlockableType.Character));
        Assert.NotNull(Progress.GetStat<StreakStat>().PendingServerUpdates.Single().StreakEndTime);

        var settings = UnityEngine.Object.FindObjectOfType<SettingsCanvas>();
        // Erasing takes two clicks, prompt and then confirm.
        settings.PromptEraseDataButton.onClick.Invoke();
        settings.ConfirmEraseDataButton.onClick.Invoke();

        Scene.Boot(save);
        Assert.Null(Progress.GetStat<FurthestFloorReachedStat>());
        Assert.Null(Progress.GetStat<EnemyTypeKilledStat>());
        Assert.Null(Progress.GetStat<CompletedGameUnsuccessfully>());
        // After the erase the run's stats are gone, yet some character is still fully unlocked.
        Assert.NotEmpty(Progress.GetFullUnlocks(UnlockableType.Character));
    }

    [Fact]
    public void UnlockRulesUnlockAtTheirThresholdWithANotificationAndCellblocksWaitForTheHub()
    {
        Scene.BootToPlaying();
        // Resetting first keeps earlier unlocks from satisfying the rules.
        Progress.ResetProgress();
        var notifications = NotificationController.Instance.PendingNotifications;

        // Floor 8 of IronBlocks stays below the pot_poison threshold, so nothing unlocks after
        // saving.
        Progress.SubmitStat(new FurthestFloorReachedStat { CellBlock = CellBlockType.IronBlocks, FloorNumberReached = 8 });
        Progress.SaveProgress();
        Assert.False(Progress.StatMatch<UnlockedStat>(s => s.Id == "pot_poison"));

        // Floor 9 crosses the threshold; after the saves the unlock is expected exactly once, no
        // longer pending full unlock, with one potion notification naming Poison.
        Progress.OnFloorReached(CellBlockType.IronBlocks, 9);
        Progress.SaveProgress();
        Progress.SaveProgress();
        Assert.Single(Progress.GetStats<UnlockedStat>(s => s.Id == "pot_poison" && !s.PendingFullUnlock));
        Assert.Single(notifications, n => n.NotifcationPrefab == NotificationController.Instance.UnlockedPotionNotificationPrefab
                                          && (string)n.Parameters["PotionType"] == PotionType.Poison.ToString());

        // Completing a game with the billiemale avatar unlocks the hardened_criminal perk.
        Progress.OnGameCompletedSuccessfully(ActorFactory.Instance.PlayerAvatars.First(a => a.Id == "billiemale"));
        Assert.True(Progress.HasPerkBeenUnlocked("hardened_criminal"));

        // Completing Tutorial queues IronBlocks and billiemale as pending unlocks, but the
        // cellblock stays closed.
        Progress.OnCellBlockCompleted(CellBlockType.Tutorial);
        Assert.NotNull(Progress.GetPendingUnlock(UnlockableType.Cellblock, CellBlockType.IronBlocks.ToString()));
        Assert.NotNull(Progress.GetPendingUnlock(UnlockableType.Character, "billiemale"));
        Assert.False(Progress.IsCellblockUnlocked(CellBlockType.IronBlocks));

        // The coroutine runs for CellblockUnlockDelayBeforeOpen plus 0.1 s, after which IronBlocks
        // is open and its cellblock notification is queued.
        Progress.StartCoroutine(Progress.UnlockPendingCellblocks());
        Engine.Run(Progress.CellblockUnlockDelayBeforeOpen + 0.1f);
        Assert.True(Progress.IsCellblockUnlocked(CellBlockType.IronBlocks));
        Assert.Contains(notifications, n => n.NotifcationPrefab == CellBlockAssetFactory.Instance[CellBlockType.IronBlocks].CellBlockNotification);
    }

    [Fact]
    public void InTheDemoOnlyIronBlocksCanUnlock()
    {
        Scene.Boot();
        Progress.Demo = true;
        // With Demo set, completing Tutorial still queues IronBlocks, but no longer billiemale.
        Progress.OnCellBlockCompleted(CellBlockType.Tutorial);
        Assert.NotNull(Progress.GetPendingUnlock(UnlockableType.Cellblock, CellBlockType.IronBlocks.ToString()));
        Assert.Null(Progress.GetPendingUnlock(UnlockableType.Character, "billiemale"));
    }

    [Fact]
    public void TheRunsSessionStatsRecordItsCharacterFloorsAndEnd()
    {
        Scene.BootToPlaying();
        var floor = FloorController.Instance.CurrentFloor;
        // Clearing the current floor leads on to floor 2, and the wait ends when play resumes
        // there.
        FloorController.Instance.FloorCleared(floor);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && FloorController.Instance.CurrentFloor.Number == 2));
        // Ending the run as PostGameLose on floor 2 records a Killed end in Tutorial on that
        // floor.
        MasterGameStateController.Instance.StateMachine.ChangeState(MasterGameStateController.GameStates.PostGameLose);
        Engine.Step();

        var session = SessionController.Instance.CurrentSession;
        // Exactly one start and one character selection are recorded, and the cleared floor is
        // floor 1.
        Assert.Single(session.GetAll<StartSessionStat>());
        Assert.Single(session.GetAll<SelectedCharacterSessionStat>());
        Assert.Equal(1, session.Get<FloorClearedSessionStat>().FloorNumber);
        var end = session.Get<EndSessionStat>();
        Assert.Equal(EndSessionStat.EndSessionType.Killed, end.Type);
        Assert.Equal(CellBlockType.Tutorial, end.CellblockType);
        Assert.Equal(2, end.Floor);

        // The session's JSON keys each stat type to an array; its first EndSessionStat entry is
        // loaded into a new stat to show floor, type and timestamp survive.
        var json = session.ToJObject();
        var copy = new EndSessionStat();
        copy.PopulateFromJObject(json["EndSessionStat"][0]);
        Assert.Equal(end.Floor, copy.Floor);
        Assert.Equal(end.Type, copy.Type);
        Assert.Equal(end.TimeStamp, copy.TimeStamp);
    }

    [Fact]
    public void TheFailureSummaryShowsTheRunsKillsAndFloor()
    {
        // With IronBlocks unlocked the run starts in the hub, whose IronBlocks exit leads into the cellblock.
        var scene = Scene.Boot();
        Progress.Unlock(CellBlockType.IronBlocks.ToString(), UnlockableType.Cellblock, false);
        // Up to six Return presses step through the menus, stopping once the hub is reached.
        for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.HubWorld; i++)
            Scene.Press(KeyCode.Return);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.HubWorld && !GameInfo.Player.IsPlunging()));
        // Choosing IronBlocks as the transition target and then leaving the hub floor carries the
        // player into that cellblock.
        MasterGameStateController.Instance.SetCellblockToTransitionTo(CellBlockController.Instance.GetFirstCellBlockByType(CellBlockType.IronBlocks));
        FloorController.Instance.CurrentFloor.LeaveFloor();
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
        // Every enemy is taken off its tile and destroyed, so the only kill can be the Gamma
        // placed next.
        foreach (var e in FloorInfo.Current.Enemies)
        {
            ((TileBase)e.DominateSpace)?.Leave(e, false);
            UnityEngine.Object.Destroy(e.gameObject);
        }
        Engine.Run(0.5f);
        var player = GameInfo.Player;
        // Moves pairs a key with a direction; the first direction whose neighbour tile can be
        // entered gives the key to press and the tile for the enemy.
        var (key, tile) = Scene.Moves
            .Select(d => (d.Item1, ((TileBase)player.DominateSpace).GetTileInLane(d.Item2), d.Item2))
            .Where(d => d.Item2 != null && d.Item2.CanMoveInto(d.Item3, false)).Select(d => (d.Item1, d.Item2)).First();
        ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Gamma], tile);
        Engine.Run(0.5f);
        // Pressing toward the Gamma is expected to kill it, giving the summary's single kill.
        Scene.Press(key);
        // With no cheat-death chances left, 100 damage ends the run, and the failed summary must
        // appear within 10 seconds.
        player.CheatDeathChances = 0;
        player.StartCoroutine(player.ApplyDamage(100, null));
        Assert.True(Scene.RunUntil(() => UiStateController.Instance.Current == UiStateType.ENDGAMESUMMARY_FAILED, 10));

        // The summary must show one kill, no floors cleared, and the floor reached written as
        // cellblock and number.
        var text = EndGameSummaryUiController.Instance.SummaryText.text;
        Assert.Contains("Kills: 1", text);
        Assert.Contains("Floors cleared: 0", text);
        // The cellblock's first floor is its stockpile, numbered -1.
        Assert.Contains("Floor reached: IronBlocks - -1", text);
    }
}
