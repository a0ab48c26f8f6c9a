/*
 * Drives the booted game through the Scene and Engine test helpers to check camera state and
 * music, language switching, development hotkeys, time-scale requests, pad and touch movement, hit
 * feedback, the inspect camera and the blind potion's lighting. Each test boots the game itself.
 * Tests that change global input or build settings (development build, an attached pad, simulated
 * touches) undo the change in a finally block, so it does not reach later tests.
 */
using System.Linq;
using InControl;
using localization;
using UnityEngine;
using Xunit;

public class CameraInputTests
{
    /// <summary>
    /// Takes the clip of the last source found that loops, is playing and has a volume above zero,
    /// and treats that clip as the current music; null when no source matches.
    /// </summary>
    static AudioClip PlayingMusic =>
        Object.FindObjectsOfType<AudioSource>().Where(s => s.loop && s.isPlaying && s.volume > 0).Select(s => s.clip).LastOrDefault();

    [Fact]
    public void CameraAndMusicFollowTheGameFromTheMenuIntoTheTutorial()
    {
        Scene.Boot();
        Engine.Run(2f);
        Assert.Equal(CameraStateType.StartScreen, CameraStateController.Instance.Current);
        Assert.Same(Singleton<CellBlockAssetFactory>.Instance[CellBlockType.None].MusicClip, PlayingMusic);

        // Return is pressed at most six times, stopping as soon as the state is Playing. The first
        // plunge must then end before the camera and music are checked.
        for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
            Scene.Press(KeyCode.Return);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
        Engine.Run(2f);
        Assert.Equal(CameraStateType.Playing, CameraStateController.Instance.Current);
        Assert.Same(Singleton<CellBlockAssetFactory>.Instance[CellBlockType.Tutorial].MusicClip, PlayingMusic);
    }

    [Fact]
    public void SwitchingLanguageChangesTheGamesTexts()
    {
        Scene.Boot();
        var texts = Singleton<PlungeTextController>.Instance;
        var potion = Singleton<PotionStore>.Instance.PotionAssets.First(p => p.Type == PotionType.Healing);
        // Name is read from the same asset after each Load, so the test needs it to follow
        // whichever language was loaded last.
        texts.Load("en");
        var english = potion.Name;
        texts.Load("es");
        Assert.NotEqual(english, potion.Name);
        Assert.False(string.IsNullOrEmpty(potion.Name));
    }

    [Fact]
    public void DevelopmentBuildHotkeysHealGiveArmourAndAPotionToggleTrapsZoomChangeFloorsAndRollCredits()
    {
        // DevelopmentBuild is global; the finally block sets it back so later tests get no
        // hotkeys.
        Engine.DevelopmentBuild = true;
        try
        {
            Scene.Boot();
            Singleton<ProgressController>.Instance.EnableCheckpoints = false;
            for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
                Scene.Press(KeyCode.Return);
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
            var health = GameInfo.Player.HealthCtrl;
            // With health set to 1, the Ctrl+H heal shows as any rise above 1.
            health.HealthPoints.value = 1;
            Engine.PressKeys(KeyCode.LeftControl, KeyCode.H);
            Engine.Run(1f);
            Assert.True(health.HealthPoints.value > 1);

            Engine.PressKeys(KeyCode.LeftControl, KeyCode.A);
            Engine.Run(0.5f);
            Assert.Equal(1, health.ArmorPoints.value);

            // P must leave exactly one PotionPickup in the scene.
            Engine.PressKeys(KeyCode.P);
            Engine.Run(0.5f);
            Assert.Single(Object.FindObjectsOfType<PotionPickup>());

            // The Tutorial's floors hold no trap, so one is laid on a free tile.
            var cell = FloorInfo.Current.Tiles.First(t => t.CanMoveInto(Direction.None, true)).Cell;
            Object.Destroy(cell.Tile.gameObject);
            // StartingState true makes the spike trap start active, so Ctrl+T shows as IsActive
            // turning false.
            cell.SetTile(Engine.FillSerializedDefaults(new TileSeedInfo
            {
                Type = TileSeedType.TRAP,
                TrapArguments = new TrapSeedInfo { TrapType = TrapTileType.SpikeToggle, StartingState = true },
            }));
            Engine.Run(0.2f);
            var trap = (Trap)cell.Tile;
            Engine.PressKeys(KeyCode.LeftControl, KeyCode.T);
            Engine.Run(0.5f);
            Assert.False(trap.IsActive());

            // Equals zooms in by 0.5 and each Minus zooms out by 0.5. From a size of 5, Equals
            // gives 4.5 and two Minus presses give 5.5; sizes are compared to 3 decimals. Alpha0
            // then drops the zoom override.
            var size = Camera.main.orthographicSize;
            Engine.PressKeys(KeyCode.Equals);
            Engine.Run(0.5f);
            Assert.Equal(size - 0.5f, Camera.main.orthographicSize, 3);
            Engine.PressKeys(KeyCode.Minus);
            Engine.Run(0.5f);
            Engine.PressKeys(KeyCode.Minus);
            Engine.Run(0.5f);
            Assert.Equal(size + 0.5f, Camera.main.orthographicSize, 3);
            Engine.PressKeys(KeyCode.Alpha0);
            Engine.Run(0.5f);
            Assert.False(CameraStateController.Instance.OverrideZoom);

            // Shift+1 must reach a floor numbered above 1, and Shift+3 the floor one below that.
            // Shift+2 must pass through FloorTransition within a second and come back to that same
            // floor number.
            Engine.PressKeys(KeyCode.LeftShift, KeyCode.Alpha1);
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && FloorInfo.Current.Number > 1 && !GameInfo.Player.IsPlunging()));
            var next = FloorInfo.Current.Number;
            Engine.PressKeys(KeyCode.LeftShift, KeyCode.Alpha3);
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && FloorInfo.Current.Number == next - 1 && !GameInfo.Player.IsPlunging()));
            Engine.PressKeys(KeyCode.LeftShift, KeyCode.Alpha2);
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.FloorTransition, 1f));
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && FloorInfo.Current.Number == next - 1 && !GameInfo.Player.IsPlunging()));

            // C must switch the state to Credits.
            Engine.PressKeys(KeyCode.C);
            Engine.Run(0.5f);
            Assert.Equal(MasterGameStateController.GameStates.Credits, Scene.State);
        }
        finally
        {
            Engine.DevelopmentBuild = false;
        }
    }

    [Fact]
    public void TimeScaleIsTheLowestRequestedUntilEveryRequestIsRemoved()
    {
        Scene.Boot();
        var controller = Singleton<TimeScaleController>.Instance;
        // Two plain objects key separate requests, and adding again under a key replaces its
        // scale. Traced: the lowest of 0.5 and 0 is 0; after window becomes 0.8, the lowest of 0.5
        // and 0.8 is 0.5; with speed removed it is 0.8; with no requests left it is 1.
        object speed = new object(), window = new object();
        controller.AddTimeScale(speed, 0.5f);
        controller.AddTimeScale(window, 0f);
        Assert.Equal(0f, Time.timeScale);
        controller.AddTimeScale(window, 0.8f);
        Assert.Equal(0.5f, Time.timeScale);
        controller.RemoveTimeScale(speed);
        Assert.Equal(0.8f, Time.timeScale);
        controller.RemoveTimeScale(window);
        Assert.Equal(1f, Time.timeScale);

        // With Lowest off, the highest request wins: 0.8 over 0.5. Both requests are then removed.
        controller.Lowest = false;
        controller.AddTimeScale(speed, 0.5f);
        controller.AddTimeScale(window, 0.8f);
        Assert.Equal(0.8f, Time.timeScale);
        controller.RemoveTimeScale(window);
        controller.RemoveTimeScale(speed);
    }

    [Fact]
    public void APadsDPadMovesThePlayerDiagonally()
    {
        Scene.BootToPlaying();
        // The pad is attached only for this test and is detached in finally.
        var pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        try
        {
            var start = (TileBase)GameInfo.Player.DominateSpace;
            // Each d-pad press maps to a diagonal: up is north-west, right north-east, down
            // south-east and left south-west. The first direction whose neighbouring tile the
            // player can enter is the one pressed.
            var moves = new[]
            {
                (InputControlType.DPadUp, Direction.NorthWest), (InputControlType.DPadRight, Direction.NorthEast),
                (InputControlType.DPadDown, Direction.SouthEast), (InputControlType.DPadLeft, Direction.SouthWest),
            };
            var move = moves.First(m => start.GetTileInLane(m.Item2) != null && start.GetTileInLane(m.Item2).CanMoveInto(m.Item2, false));
            Engine.Run(0.5f);
            pad.Press(move.Item1);
            Engine.Run(1f);
            // The player slides along the pressed lane.
            var lane = new System.Collections.Generic.List<TileBase>();
            // Walks the lane from the start until it ends or reaches a tile already seen, so a
            // lane that loops back does not loop forever. The player may stop on any tile of it.
            for (var tile = start.GetTileInLane(move.Item2); tile != null && !lane.Contains(tile); tile = tile.GetTileInLane(move.Item2))
                lane.Add(tile);
            Assert.Contains((TileBase)GameInfo.Player.DominateSpace, lane);
        }
        finally
        {
            InputManager.DetachDevice(pad);
        }
    }

    [Fact]
    public void ADiagonalTouchSwipeMovesThePlayer()
    {
        Scene.BootToPlaying();
        var start = GameInfo.Player.DominateSpace;
        try
        {
            // Each swipe is a touch that begins at (500,500) and ends one step later 100 pixels
            // off on both axes, so (100,100) is taken as north-east. The first swipe that moves
            // the player must leave it facing that swipe's direction.
            foreach (var (delta, direction) in new[] { (new Vector2(100, 100), Direction.NorthEast), (new Vector2(-100, 100), Direction.NorthWest), (new Vector2(100, -100), Direction.SouthEast), (new Vector2(-100, -100), Direction.SouthWest) })
            {
                Input.SimulatedTouches.Add(new Touch { position = new Vector2(500, 500), phase = TouchPhase.Began });
                Engine.Step();
                Input.SimulatedTouches[0] = new Touch { position = new Vector2(500, 500) + delta, phase = TouchPhase.Ended };
                Engine.Step();
                Input.SimulatedTouches.Clear();
                Engine.Run(1f);
                if (GameInfo.Player.DominateSpace != start)
                {
                    Assert.Equal(direction, GameInfo.Player.FacingDirection);
                    return;
                }
            }
            Assert.Fail("no swipe moved the player");
        }
        finally
        {
            // Simulated touches are cleared even when an assertion fails, so none carry into other
            // tests.
            Input.SimulatedTouches.Clear();
        }
    }

    [Fact]
    public void AHitOnThePlayerSlowsTimeAndZoomsInThenBothComeBack()
    {
        Scene.BootToPlaying();
        var size = Camera.main.orthographicSize;

        // ApplyDamage runs as a coroutine on GameInfo. After 0.1 s, time must be slowed and the
        // camera zoomed in. After 2 more seconds, time must be back at 1 and the size within 0.2
        // of its starting value.
        GameInfo.StartChildCoroutine(GameInfo.Player.ApplyDamage(1, null));
        Engine.Run(0.1f);
        Assert.True(Time.timeScale < 1f);
        Assert.True(Camera.main.orthographicSize < size);
        Engine.Run(2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Camera.main.orthographicSize, size - 0.2f, size + 0.2f);
    }

    [Fact]
    public void TheInspectCameraStaysWhereItLooksThroughASlide()
    {
        Scene.BootToPlaying();
        CameraStateController.Instance.ChangePlayingCameraStyle(PlayingCameraStyle.Inspect);
        Engine.Run(0.5f);
        var looking = Camera.main.transform.position;
        var start = GameInfo.Player.DominateSpace;
        // Scene.Moves pairs keys with directions, and only the key is used here. Each key is
        // pressed until the player leaves its tile, and the inspect camera must not have moved.
        foreach (var (key, _) in Scene.Moves)
        {
            Scene.Press(key);
            if (GameInfo.Player.DominateSpace != start)
                break;
        }
        Assert.NotSame(start, GameInfo.Player.DominateSpace);
        Assert.Equal(looking, Camera.main.transform.position);
    }

    [Fact]
    public void WhenTheBlindPotionIsTakenOffWhatIsLitOnTheFloorTurnsBrightAgain()
    {
        Scene.BootToPlaying();
        // A sprite with a LightReciever under the current floor. The blind potion must turn it
        // black once FadeDuration has run. Removing the BlindPotionStatus must bring it back to
        // white within 0.2 s.
        var lit = new GameObject("lit");
        lit.transform.SetParent(FloorInfo.Current.transform);
        lit.transform.position = new Vector3(1000, 1000, 0);
        var sprite = lit.AddComponent<SpriteRenderer>();
        lit.AddComponent<LightReciever>();
        Singleton<PotionStore>.Instance.ApplyPotionEffect(PotionType.Blind.GetAsset());
        Engine.Run(Singleton<LightController>.Instance.FadeDuration + 0.2f);
        Assert.Equal(Color.black, sprite.color);

        GameInfo.Player.GetComponent<BlindPotionStatus>().RemoveStatus();
        Engine.Run(0.2f);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void TheBlindPotionDarkensTheLightsUntilItEndsOnTheNextFloor()
    {
        Scene.BootToPlaying();
        var lights = Singleton<LightController>.Instance;
        Singleton<PotionStore>.Instance.ApplyPotionEffect(PotionType.Blind.GetAsset());
        Engine.Run(lights.FadeDuration + 0.2f);
        // While the player is blind, the controller must be Active with Dark at 0.
        Assert.True(lights.Active);
        Assert.Equal(0f, lights.Dark);

        // ResetFloor leads back through the plunge. Once play resumes and the fade has run, the
        // lights must be inactive with Dark at 1, so the blindness lasts only until the floor
        // changes.
        Singleton<MasterGameStateController>.Instance.ResetFloor();
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging(), 10f));
        Engine.Run(lights.FadeDuration + 0.2f);
        Assert.False(lights.Active);
        Assert.Equal(1f, lights.Dark);
    }
}
