/*
 * The UI: the UI state controller with the root canvas group, and every panel controller with its
 * landscape and portrait canvases (the camera's aspect picks landscape). The panels the way into
 * play goes through carry their modules: the start menu frame, the HUD with its floor counter and
 * health bar, the comic pages with their input prompts, and the notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    public static void Build(BootScene scene)
    {
        var data = scene.Data;
        var root = scene.UiObject("UI");
        BootScene.Add<Canvas>(root);
        BootScene.Add<UiStateController>(root).CanvasGroup = BootScene.Add<CanvasGroup>(root);

        var startMenu = Panel<StartMenuUiController>(scene, root.transform);
        var frame = BootScene.Add<StartMenuFrame>(scene.UiObject("StartMenuFrame", startMenu.LandScapeCanvas.transform));
        frame.Floor = (RectTransform)scene.UiObject("Floor", frame.transform).transform;
        frame.Animator = BootScene.Add<Animator>(frame.gameObject);

        var playing = Panel<PlayingUiController>(scene, root.transform);
        // PlayingUiController finds the HUD on its active canvas.
        var hud = BootScene.Add<PlayingUiCanvas>(playing.LandScapeCanvas.gameObject);
        var counter = BootScene.Add<FloorCounterUi>(scene.UiObject("FloorCounter", hud.transform));
        counter.CountText = BootScene.Add<Text>(counter.gameObject);
        hud.FloorCounter = counter;
        hud.BossHealthBarContainer = scene.UiObject("BossHealthBars", hud.transform).transform;
        hud.PlayerHealthBarContainer = scene.UiObject("PlayerHealthBar", hud.transform).transform;
        hud.PlayerHeathBarModulePrefab = HealthBar(scene);

        var comic = Panel<ComicUiController>(scene, root.transform);
        var comicModule = BootScene.Add<ComicUiModule>(scene.UiObject("ComicUiModule", comic.LandScapeCanvas.transform));
        comicModule.ContentArea = scene.UiObject("Content", comicModule.transform).transform;
        comicModule.CenterPageAnchor = (RectTransform)scene.UiObject("Center", comicModule.transform).transform;
        comicModule.PrevPageAnchor = (RectTransform)scene.UiObject("Prev", comicModule.transform).transform;
        comicModule.PrevPageAnchor.localPosition = new Vector3(-1920, 0, 0);
        comicModule.NextPageAnchor = (RectTransform)scene.UiObject("Next", comicModule.transform).transform;
        comicModule.NextPageAnchor.localPosition = new Vector3(1920, 0, 0);
        comicModule.InputPrompts = InputPrompts(scene, comicModule.transform,
            InputKeyEntryData.InputType.Prev, InputKeyEntryData.InputType.Next, InputKeyEntryData.InputType.Select);

        var settings = Panel<SettingsUiController>(scene, root.transform);
        settings.LandScapeCanvasPC = settings.LandScapeCanvas;
        settings.LandScapeCanvasConsole = Canvas(scene, settings.transform, "LandscapeConsole");

        Panel<JournalUiController>(scene, root.transform);
        Panel<PerkSelectionUiController>(scene, root.transform);
        Panel<DepositPerkUiController>(scene, root.transform);
        Panel<WithdrawlPerkUiController>(scene, root.transform);
        Panel<PerkUnlockablesUiController>(scene, root.transform);
        Panel<PotionUnlockablesUiController>(scene, root.transform);
        Panel<CharacterSelectionUIController>(scene, root.transform);
        Panel<StreakLeaderBoardUiController>(scene, root.transform);
        Panel<CreditsUiController>(scene, root.transform);
        Panel<TurboSlammerTransitionUiController>(scene, root.transform);
        Panel<CheckpointSelectionUiController>(scene, root.transform);
        Panel<NotificationUiController>(scene, root.transform);
        Panel<EndDemoUiController>(scene, root.transform);
        Panel<DebugUiController>(scene, root.transform);
        Panel<CellBlockTranstionUiController>(scene, root.transform);

        BootScene.Add<NotificationController>(scene.Object("NotificationController"));

        var screenEffects = scene.UiObject("EffectsController", root.transform);
        var effects = BootScene.Add<EffectsController>(screenEffects);
        effects.Fade = Overlay(scene, screenEffects.transform, "Fade", out effects.FadeImage);
        effects.BackgroundFlash = Overlay(scene, screenEffects.transform, "BackgroundFlash", out effects.BackgroundFlashImage);
        effects.ForegroundFlash = Overlay(scene, screenEffects.transform, "ForegroundFlash", out effects.ForegroundFlashImage);
    }

    /// <summary>
    /// A full-screen image on its own canvas group, clear until an effect shows it.
    /// </summary>
    static CanvasGroup Overlay(BootScene scene, Transform parent, string name, out Image image)
    {
        var go = scene.UiObject(name, parent);
        image = BootScene.Add<Image>(go);
        var group = BootScene.Add<CanvasGroup>(go);
        group.alpha = 0;
        return group;
    }

    /// <summary>
    /// A panel controller on its own object, with a landscape and a portrait canvas under it.
    /// </summary>
    static T Panel<T>(BootScene scene, Transform parent) where T : MonoBehaviour
    {
        var go = scene.UiObject(typeof(T).Name, parent);
        var controller = BootScene.Add<T>(go);
        var panel = controller as UiController<T>;
        panel.LandScapeCanvas = Canvas(scene, go.transform, "Landscape");
        panel.PortaitCanvas = Canvas(scene, go.transform, "Portrait");
        return controller;
    }

    static CanvasGroup Canvas(BootScene scene, Transform parent, string name)
    {
        var go = scene.UiObject(name, parent);
        BootScene.Add<Canvas>(go);
        BootScene.Add<GraphicRaycaster>(go);
        return BootScene.Add<CanvasGroup>(go);
    }

    static PlayerHeathBarModule HealthBar(BootScene scene)
    {
        var go = scene.UiPrefab("PlayerHealthBar");
        var bar = BootScene.Add<PlayerHeathBarModule>(go);
        bar.HealthSlider = BootScene.Add<Slider>(scene.UiPrefab("Slider", go.transform));
        bar.HealthNumberText = BootScene.Add<Text>(scene.UiPrefab("Number", go.transform));
        bar.Animator = BootScene.Add<Animator>(go);
        bar.ShakeRectTransform = (RectTransform)go.transform;
        bar.BloodSplaterGameObject = scene.UiPrefab("BloodSplatter", go.transform);
        var armor = BootScene.Add<ArmorPointsModule>(scene.UiPrefab("Armor", go.transform));
        armor.ArmorPortraitAnimator = BootScene.Add<Animator>(armor.gameObject);
        var points = new ArmorPointModule[3];
        for (int i = 0; i < points.Length; i++)
        {
            var point = scene.UiPrefab("ArmorPoint " + i, armor.transform);
            points[i] = BootScene.Add<ArmorPointModule>(point);
            points[i].Animator = BootScene.Add<Animator>(point);
            points[i].WholeShieldGraphic = BootScene.Add<Image>(point);
        }
        armor.ArmorModules = points;
        armor.ArmorGraphics = System.Array.ConvertAll(points, p => p.transform);
        bar.ArmorPoints = armor;
        return bar;
    }

    /// <summary>
    /// An input prompt row under parent, one entry per input type.
    /// </summary>
    public static InputKeyModule InputPrompts(BootScene scene, Transform parent, params InputKeyEntryData.InputType[] types)
    {
        var prompts = BootScene.Add<InputKeyModule>(scene.UiObject("InputPrompts", parent));
        prompts.InputKeyContainer = prompts.transform;
        prompts.InputKeyModulePrefab = InputKeyEntry(scene);
        foreach (var type in types)
            prompts.InputData.Add(scene.Data.InputKeys[type]);
        return prompts;
    }

    static InputKeyEntryModule InputKeyEntry(BootScene scene)
    {
        var go = scene.UiPrefab("InputKeyEntry");
        BootScene.Add<CanvasGroup>(go);
        BootScene.Add<Animator>(go);
        var entry = BootScene.Add<InputKeyEntryModule>(go);
        entry.Label = BootScene.Add<Text>(scene.UiPrefab("Label", go.transform));
        entry.PostLabel = BootScene.Add<Text>(scene.UiPrefab("PostLabel", go.transform));
        entry.Icon = BootScene.Add<Image>(scene.UiPrefab("Icon", go.transform));
        entry.IconLabel = BootScene.Add<Text>(scene.UiPrefab("IconLabel", go.transform));
        return entry;
    }
}
