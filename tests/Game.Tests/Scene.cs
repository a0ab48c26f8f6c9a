/*
 * Test helper: boots the host's scene in a fresh engine and a fresh save folder, and drives it with
 * keys and simulated time. The engine is one static world, so the tests run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
    /// <summary>The default move keys and the diagonal lane each moves along.</summary>
    public static readonly (KeyCode key, Direction direction)[] Moves =
    {
        (KeyCode.Q, Direction.NorthWest), (KeyCode.E, Direction.NorthEast),
        (KeyCode.D, Direction.SouthEast), (KeyCode.A, Direction.SouthWest),
    };

    public static BootScene Boot(string saveFolder = null, string leaderboard = null)
    {
        Engine.Reset();
        // A fixed seed: the floors and the enemies' choices are the same on every run.
        UnityEngine.Random.InitState(1);
        Engine.PersistentDataPath = saveFolder ?? NewSaveFolder();
        var scene = BootScene.Build(leaderboard);
        Engine.Step();
        return scene;
    }

    public static string NewSaveFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Presses the keys for one frame, then runs the given seconds of frames.</summary>
    public static void Press(KeyCode key, float seconds = 2f)
    {
        Engine.PressKeys(key);
        Engine.Run(seconds);
    }

    public static MasterGameStateController.GameStates State =>
        Singleton<MasterGameStateController>.Instance.StateMachine.State;

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0; t < seconds && !condition(); t += Engine.FixedDelta)
            Engine.Step();
        return condition();
    }

    /// <summary>From a fresh save: confirm the language and the start screen, skip the intro comic, land on floor 1.</summary>
    public static BootScene BootToPlaying(string saveFolder = null)
    {
        var scene = Boot(saveFolder);
        for (int i = 0; i < 6 && State != MasterGameStateController.GameStates.Playing; i++)
            Press(KeyCode.Return);
        Assert.True(RunUntil(() => State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
        return scene;
    }
}
