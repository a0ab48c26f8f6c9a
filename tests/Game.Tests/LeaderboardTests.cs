/*
 * The streak leaderboard against the running server stand-in (stubs/LeaderboardServer), which the
 * fixture starts as a child process on a free port and kills at the end; and floor feedback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using _DataPersistance;
using _DataPersistance.Plunge.Online;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts a leaderboard server as a child `dotnet run` process on a loopback port and waits until
/// its streak endpoint answers. Tests then read its entries or put other players' entries over
/// HTTP, and `Dispose` kills the process tree and deletes its build output. xUnit gives every test
/// in `LeaderboardTests` the same fixture instance, so entries put by one test stay on the server
/// for the rest. The tests drive the game through `Scene` and `Engine`: a run's end queues a streak
/// in `StreakStat` and the score board uploads it and reads the board back. A dead address leaves
/// both the board and the queue untouched. In a development build, a floor's exit asks for ratings
/// that Ctrl+F exports as averages.
/// </summary>
public class LeaderboardServerFixture : IDisposable
{
    public readonly string Url;
    readonly Process _server;
    readonly string _artifacts;

    public LeaderboardServerFixture()
    {
        // The test binary may be built outside the repo (--artifacts-path): find the repo from this file.
        var repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", ".."));

        // Binding to port 0 lets the OS choose a free port; the listener is stopped at once so
        // that the server can bind that port itself.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}";

        // A fresh folder per fixture keeps this server's build output apart, and `Dispose` deletes
        // it recursively.
        var artifacts = _artifacts = Path.Combine(Path.GetTempPath(), "game-tests", "leaderboard-" + Guid.NewGuid().ToString("N"));
        _server = Process.Start(new ProcessStartInfo("dotnet",
            $"run --project \"{Path.Combine(repo, "stubs", "LeaderboardServer")}\" --artifacts-path \"{artifacts}\" -- --urls {Url}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        });
        // The redirected output and error streams are read and dropped, so the child never stalls
        // on a full pipe buffer.
        _server.OutputDataReceived += (s, e) => { };
        _server.ErrorDataReceived += (s, e) => { };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();

        using (var client = new HttpClient())
        {
            // Polls every 250 ms. A refused connection surfaces from `.Result` as
            // `AggregateException`, which is swallowed only while under two minutes have passed
            // and the process is still running; after that it escapes and the fixture fails.
            for (var waited = Stopwatch.StartNew(); ; System.Threading.Thread.Sleep(250))
            {
                try
                {
                    if (client.GetAsync(Url + "/streakleaderboard").Result.IsSuccessStatusCode)
                        break;
                }
                catch (AggregateException) when (waited.Elapsed < TimeSpan.FromMinutes(2) && !_server.HasExited)
                {
                }
            }
        }
    }

    /// <summary>
    /// `CallerFilePath` is filled in at compile time with this source file's path, so the repo is
    /// found from where the source lies, two folders up, wherever the binary was built.
    /// </summary>
    static string ThisFile([System.Runtime.CompilerServices.CallerFilePath] string path = null)
    {
        return path;
    }

    /// <summary>
    /// Blocks on `.Result` and returns at most the first 100 entries, each as a `JObject`.
    /// </summary>
    public List<JObject> Entries()
    {
        using (var client = new HttpClient())
            return JArray.Parse(client.GetStringAsync(Url + "/streakleaderboard?start=0&count=100").Result).Cast<JObject>().ToList();
    }

    /// <summary>Another player's entry, put straight to the server; returns its id.</summary>
    public string PutOther(int streaks)
    {
        // A fresh Guid makes the returned id unique, so a test can find exactly its own entry
        // among those other tests have put.
        var id = Guid.NewGuid().ToString();
        // `EnsureSuccessStatusCode` throws on a rejected put, so a failure shows here rather than
        // in a later assertion.
        using (var client = new HttpClient())
            client.PutAsync(Url + "/streakleaderboard", new StringContent(
                new JObject { { "PlayerTag", "Other" }, { "StreakId", id }, { "Streaks", streaks } }.ToString(),
                System.Text.Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        return id;
    }

    public void Dispose()
    {
        // `Kill(true)` ends the whole tree, which includes the server that `dotnet run` starts
        // under its own process. `WaitForExit` comes before the delete, so nothing still holds
        // files in the folder.
        _server.Kill(true);
        _server.WaitForExit();
        Directory.Delete(_artifacts, true);
    }
}

public class LeaderboardTests : IClassFixture<LeaderboardServerFixture>
{
    readonly LeaderboardServerFixture _server;

    public LeaderboardTests(LeaderboardServerFixture server)
    {
        _server = server;
    }

    /// <summary>
    /// Looked up on each access rather than held, so every read asks `ProgressController` for the
    /// stat as it stands then.
    /// </summary>
    static StreakStat Streaks => ProgressController.Instance.GetStat<StreakStat>();

    /// <summary>A development build from a fresh save, on floor 1; the caller turns DevelopmentBuild off.</summary>
    static void DevelopmentBootToPlaying(string leaderboard)
    {
        // The reset and a new save folder give each boot a fresh save. `DevelopmentBuild` is set
        // before the scene is built, and one frame is stepped before `ProgressController.Instance`
        // is used.
        Engine.Reset();
        Engine.DevelopmentBuild = true;
        Engine.PersistentDataPath = Scene.NewSaveFolder();
        BootScene.Build(leaderboard);
        Engine.Step();
        // Without the checkpoint choice that a development build adds before the first floor.
        ProgressController.Instance.EnableCheckpoints = false;
        // Up to six Returns confirm the screens before play; the wait after them also requires the
        // player to have finished plunging.
        for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
            Scene.Press(KeyCode.Return);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
    }

    [Fact]
    public void ALostRunUploadsTheStreakAndOpeningTheBoardShowsIt()
    {
        try
        {
            // The fixture's URL is handed to the scene as the leaderboard address.
            DevelopmentBootToPlaying(_server.Url);

            // Forcing `PostGameLose` ends the run, and exactly one pending update must already be
            // queued. Its id is then sought on the server once the queue has drained.
            MasterGameStateController.Instance.StateMachine.ChangeState(MasterGameStateController.GameStates.PostGameLose);
            var id = Streaks.PendingServerUpdates.Single().StreakId;
            Assert.True(Scene.RunUntil(() => Streaks.PendingServerUpdates.Count == 0, 10));
            Assert.Contains(_server.Entries(), e => (string)e["StreakId"] == id);

            // The summary, then the next run's start, to where the player can walk to the statue.
            for (int i = 0; i < 8 && !Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing
                                                            || Scene.State == MasterGameStateController.GameStates.HubWorld, 2); i++)
                Scene.Press(KeyCode.Return, 0);
            // If the player never lands, the message reports both the game state and the UI state.
            Assert.True(Scene.RunUntil(() => !GameInfo.Player.IsPlunging()), Scene.State + " " + UiStateController.Instance.Current);
            // This entry is put after the upload, so it can only show on the board if opening it
            // fetches from the server.
            var other = _server.PutOther(3);
            MasterGameStateController.Instance.OpenStreakLeaderboard();
            var frame = UnityEngine.Object.FindObjectOfType<StreakLeaderboardUiFrame>();
            Assert.True(Scene.RunUntil(() => UiStateController.Instance.Current == UiStateType.STREAKLEADERBOARD, 10));
            Assert.Contains(ScoreBoardController.Instance.StreakHighScoreEntries, e => e.StreakId == id);
            Assert.Contains(ScoreBoardController.Instance.StreakHighScoreEntries, e => e.StreakId == other);
            // One spawned row is expected for each entry the controller holds.
            Assert.Equal(ScoreBoardController.Instance.StreakHighScoreEntries.Count, frame.SpawnedEntries.Count);

            // `LastState` is the state from before the board opened; Escape must lead back to it.
            var before = MasterGameStateController.Instance.StateMachine.LastState;
            Scene.Press(KeyCode.Escape);
            Assert.Equal(before, Scene.State);
        }
        finally
        {
            Engine.DevelopmentBuild = false;
        }
    }

    [Fact]
    public void APendingStreakGoesThroughTheScoreBoardToTheServerAndComesBack()
    {
        // Boots with no save folder and the fixture's server as the leaderboard address.
        Scene.Boot(null, _server.Url);
        var streak = new StreakStat.Streak { StreakId = Guid.NewGuid().ToString(), Count = 4 };
        ProgressController.Instance.SubmitStat(new StreakStat { PendingServerUpdates = { streak } });

        // The pending list is passed as a copy, since the queue itself is expected to empty once
        // the upload succeeds.
        ScoreBoardController.Instance.UpdatePlayerStreak(Streaks.PendingServerUpdates.ToList());
        Assert.True(Scene.RunUntil(() => ScoreBoardController.Instance.StreakHighScoreEntries.Any(e => e.StreakId == streak.StreakId), 10));

        Assert.Empty(Streaks.PendingServerUpdates);
        List<StreakHighScoreEntry> read = null;
        // The provider's read is a coroutine, started here on the board's `MonoBehaviour`; its
        // callback sets `read`, which the wait below polls.
        ScoreBoardController.Instance.StartCoroutine(PlungeStreakServerProvider.Instance.GetStreakEntries(0, 100, r => read = r.Content));
        Assert.True(Scene.RunUntil(() => read != null, 10));
        var entry = read.Single(e => e.StreakId == streak.StreakId);
        Assert.Equal(4, entry.Streaks);
        // The test sets no tag, so the entry must come back with one assigned that starts with
        // "Player_".
        Assert.StartsWith("Player_", entry.PlayerTag);
    }

    [Fact]
    public void WhenTheServerIsDownTheBoardKeepsItsEntriesAndTheStreakStaysQueued()
    {
        // Puts an entry first, so the board has something to keep when the server later fails.
        _server.PutOther(1);
        Scene.Boot(null, _server.Url);
        // Outside a development build the board is off: a run's end uploads nothing.
        Assert.False(ProgressController.Instance.LeaderBoardEnabled);
        var board = ScoreBoardController.Instance;
        board.StartCoroutine(board.UpdateFromServer());
        Assert.True(Scene.RunUntil(() => board.StreakHighScoreEntries.Count > 0, 10));
        // Holds the list reference itself, so `Assert.Same` later proves the board did not swap in
        // another list.
        var kept = board.StreakHighScoreEntries;

        // A port that was just freed has nothing listening, so requests to it fail to connect.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var deadPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        PlungeStreakServerProvider.Instance.ServerAddress = $"http://127.0.0.1:{deadPort}";

        var streak = new StreakStat.Streak { StreakId = Guid.NewGuid().ToString(), Count = 2 };
        ProgressController.Instance.SubmitStat(new StreakStat { PendingServerUpdates = { streak } });
        board.UpdatePlayerStreak(Streaks.PendingServerUpdates.ToList());
        board.StartCoroutine(board.UpdateFromServer());
        // Gives both the upload and the refresh three seconds of frames in which to fail.
        Engine.Run(3);

        Assert.Same(kept, board.StreakHighScoreEntries);
        Assert.Contains(streak, Streaks.PendingServerUpdates);
    }

    [Fact]
    public void LeavingAFloorAsksForFeedbackAndCtrlFExportsTheAverages()
    {
        try
        {
            DevelopmentBootToPlaying(null);
            // With `FloorFeedback` on, leaving a floor opens the rating panel before the next
            // floor.
            DebugController.Instance.FloorFeedback = true;
            var floor = FloorController.Instance.CurrentFloor;
            var pairing = floor.SeedInfo.FloorParingData.name;
            var exit = floor.GetComponentInChildren<TrapDoorExitTile>();
            exit.Unlock();
            // `OnActorEnter` is non-public on `TransitionTile`, so it is called by reflection, as
            // if the player had stepped onto the unlocked exit.
            typeof(TransitionTile).GetMethod("OnActorEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(exit, new object[] { GameInfo.Player });
            Engine.Step();
            Assert.Equal(MasterGameStateController.GameStates.FeedbackSubmission, Scene.State);

            // From all ratings at 3, Right raises the selected `OverallChallenge` to 4, Down
            // selects `LayoutImpression`, and Left lowers it to 2, which gives the text asserted
            // below.
            Scene.Press(KeyCode.RightArrow, 0.1f);
            Scene.Press(KeyCode.DownArrow, 0.1f);
            Scene.Press(KeyCode.LeftArrow, 0.1f);
            // The panel shows the ratings as they stand, the selected one marked.
            Assert.Equal("  OverallChallenge: 4\n> LayoutImpression: 2\n  EnemyChallege: 3\n  Fairness: 3",
                FeedbackSubmissionUiController.Instance.RatingsText.text);
            Scene.Press(KeyCode.Return);
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && FloorController.Instance.CurrentFloor.Number == 2));
            Assert.False(FeedbackSubmissionUiController.Instance.Active);
            var stat = ProgressController.Instance.GetStat<FloorFeedbackStat>();
            Assert.Equal(pairing, stat.PairingName);
            Assert.Equal(new[] { 4, 2, 3, 3 }, new[] { stat.OverallChallenge, stat.LayoutImpression, stat.EnemyChallege, stat.Fairness });

            // Ctrl+F writes `feedback.dat` in the persistent data path as a JSON array with one
            // object per pairing.
            Engine.PressKeys(KeyCode.LeftControl, KeyCode.F);
            Engine.Step();
            var exported = JArray.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "feedback.dat")));
            var entry = exported.Single(e => (string)e["PairingName"] == pairing);
            Assert.Equal(4, (int)entry["OverallChallengeAverage"]);
            Assert.Equal(2, (int)entry["LayoutImpressionAverage"]);
            Assert.Equal(1, (int)entry["ClearCount"]);

            // A second rating of the same floor: the export averages the two, in whole numbers.
            ProgressController.Instance.SubmitStat(new FloorFeedbackStat { PairingName = pairing, OverallChallenge = 1, LayoutImpression = 5 });
            Engine.Step();
            Engine.PressKeys(KeyCode.LeftControl, KeyCode.F);
            Engine.Step();
            entry = JArray.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "feedback.dat"))).Single(e => (string)e["PairingName"] == pairing);
            // OverallChallenge (4+1)/2 = 2.5 gives 2 and LayoutImpression (2+5)/2 = 3.5 gives 3,
            // so the fraction is dropped rather than rounded.
            Assert.Equal(2, (int)entry["OverallChallengeAverage"]);
            Assert.Equal(3, (int)entry["LayoutImpressionAverage"]);
            // Exporting leaves the game in play.
            Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
        }
        finally
        {
            Engine.DevelopmentBuild = false;
        }
    }
}
