using System.Linq;
using localization;
using UnityEngine;
using Xunit;

public class CameraInputTests
{
    static AudioClip PlayingMusic =>
        Object.FindObjectsOfType<AudioSource>().Where(s => s.loop && s.isPlaying && s.volume > 0).Select(s => s.clip).LastOrDefault();

    [Fact]
    public void CameraAndMusicFollowTheGameFromTheMenuIntoTheTutorial()
    {
        Scene.Boot();
        Engine.Run(2f);
        Assert.Equal(CameraStateType.StartScreen, CameraStateController.Instance.Current);
        Assert.Same(Singleton<CellBlockAssetFactory>.Instance[CellBlockType.None].MusicClip, PlayingMusic);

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
        texts.Load("en");
        var english = potion.Name;
        texts.Load("es");
        Assert.NotEqual(english, potion.Name);
        Assert.False(string.IsNullOrEmpty(potion.Name));
    }

    [Fact]
    public void DevelopmentBuildHotkeysHealAndMoveToTheNextFloor()
    {
        Engine.DevelopmentBuild = true;
        try
        {
            Scene.Boot();
            // A development build keeps the boss-checkpoint picker on; these keys need plain play.
            Singleton<ProgressController>.Instance.EnableCheckpoints = false;
            for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
                Scene.Press(KeyCode.Return);
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
            var health = GameInfo.Player.HealthCtrl.HealthPoints;
            health.value = 1;
            Engine.PressKeys(KeyCode.LeftControl, KeyCode.H);
            Engine.Run(1f);
            Assert.True(health.value > 1);

            Engine.PressKeys(KeyCode.LeftShift, KeyCode.Alpha1);
            Assert.True(Scene.RunUntil(() => Singleton<FloorController>.Instance.CurrentFloor.Number > 1));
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

        controller.Lowest = false;
        controller.AddTimeScale(speed, 0.5f);
        controller.AddTimeScale(window, 0.8f);
        Assert.Equal(0.8f, Time.timeScale);
        controller.RemoveTimeScale(window);
        controller.RemoveTimeScale(speed);
    }
}
