/*
 * Boots the game through the Scene helpers and checks two starts: a fresh boot reaches floor one,
 * where a diagonal key moves the player, and a second boot on the same save folder opens on the
 * start screen once Return has answered the language screen.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void FreshStartReachesPlayingOnFloorOneAndAMoveKeyMovesThePlayer()
    {
        Scene.BootToPlaying();
        var floor = Singleton<FloorController>.Instance.CurrentFloor;
        Assert.Equal(1, floor.Number);
        var start = (TileBase)GameInfo.Player.DominateSpace;
        Assert.NotNull(start);

        // Tries the keys in turn and passes at the first one that takes the player off its
        // starting tile.
        foreach (var key in new[] { KeyCode.Q, KeyCode.E, KeyCode.D, KeyCode.A })
        {
            Scene.Press(key);
            if (GameInfo.Player.DominateSpace != start)
                return;
        }
        Assert.Fail("no diagonal key moved the player off its tile");
    }

    [Fact]
    public void SecondStartWithTheSameSaveSkipsTheLanguageScreen()
    {
        var save = Scene.NewSaveFolder();
        Scene.Boot(save);
        Assert.Equal(MasterGameStateController.GameStates.LanguageSelect, Scene.State);
        Scene.Press(KeyCode.Return);

        Scene.Boot(save);
        Assert.Equal(MasterGameStateController.GameStates.StartScreen, Scene.State);
    }
}
