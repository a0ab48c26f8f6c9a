/*
 * The UI: the UI state controller with the root canvas group, and every panel controller with its
 * landscape and portrait canvases (the camera's aspect picks landscape). The panels the way into
 * play goes through carry their modules: the start menu frame, the HUD with its floor counter,
 * health bar and buff icons, the comic pages with their input prompts, and the notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Built once by Build, top to bottom. Objects made with scene.UiObject are wired in place in the
/// hierarchy. Objects made with scene.UiPrefab are the ones stored in prefab or template fields.
/// Components are attached through BootScene.Add, and each helper hands back the component its
/// caller stores.
/// </summary>
public static class Ui
{
    /// <summary>
    /// Reads scene.Data, scene.Camera and scene.Root. CharacterSelectionFrame needs the
    /// CharacterSelectionController made by Managers.Build and the CameraState_CharacterSelection
    /// made by CameraRig.Build, so both must already exist when this runs.
    /// </summary>
    public static void Build(BootScene scene)
    {
        var data = scene.Data;
        var root = scene.UiObject("UI");
        BootScene.Add<Canvas>(root);
        // The state controller's CanvasGroup sits on the root, so its alpha and interactable
        // settings reach every panel built beneath it.
        BootScene.Add<UiStateController>(root).CanvasGroup = BootScene.Add<CanvasGroup>(root);

        var startMenu = Panel<StartMenuUiController>(scene, root.transform);
        // Only the landscape canvas gets a start menu frame. The portrait canvas made by Panel
        // stays empty.
        var frame = BootScene.Add<StartMenuFrame>(scene.UiObject("StartMenuFrame", startMenu.LandScapeCanvas.transform));
        // The cast needs UiObject to give a RectTransform. A plain Transform would throw
        // InvalidCastException here.
        frame.Floor = (RectTransform)scene.UiObject("Floor", frame.transform).transform;
        frame.Animator = BootScene.Add<Animator>(frame.gameObject);

        var playing = Panel<PlayingUiController>(scene, root.transform);
        // PlayingUiController finds the HUD on its active canvas.
        var hud = BootScene.Add<PlayingUiCanvas>(playing.LandScapeCanvas.gameObject);
        // The floor counter's Text sits on the counter's own object, not on a child.
        var counter = BootScene.Add<FloorCounterUi>(scene.UiObject("FloorCounter", hud.transform));
        counter.CountText = BootScene.Add<Text>(counter.gameObject);
        hud.FloorCounter = counter;
        hud.BossHealthBarContainer = scene.UiObject("BossHealthBars", hud.transform).transform;
        hud.PlayerHealthBarContainer = scene.UiObject("PlayerHealthBar", hud.transform).transform;
        // The health bar is a template made with UiPrefab. The PlayerHealthBar UiObject above is
        // only the container it goes into.
        hud.PlayerHeathBarModulePrefab = HealthBar(scene);
        var buffs = BootScene.Add<BuffIconModule>(scene.UiObject("BuffIcons", hud.transform));
        // Buff entries are parented straight to the module's own object.
        buffs.BuffIconEntryContainer = buffs.transform;
        var buffIcon = scene.UiPrefab("BuffIconEntry");
        buffs.BuffIconEntryPrefab = BootScene.Add<BuffIconEntryModule>(buffIcon);
        buffs.BuffIconEntryPrefab.Animator = BootScene.Add<Animator>(buffIcon);
        buffs.BuffIconEntryPrefab.Icon = BootScene.Add<Image>(buffIcon);
        buffs.BuffIconEntryPrefab.NumberText = BootScene.Add<Text>(scene.UiPrefab("Number", buffIcon.transform));
        // Passes the landscape canvas's Canvas component. Canvas() added it beside the CanvasGroup
        // that LandScapeCanvas refers to, so GetComponent finds it.
        Potions.Hud(scene, hud.transform, playing.LandScapeCanvas.GetComponent<Canvas>());

        var comic = Panel<ComicUiController>(scene, root.transform);
        var comicModule = BootScene.Add<ComicUiModule>(scene.UiObject("ComicUiModule", comic.LandScapeCanvas.transform));
        comicModule.ContentArea = scene.UiObject("Content", comicModule.transform).transform;
        comicModule.CenterPageAnchor = (RectTransform)scene.UiObject("Center", comicModule.transform).transform;
        comicModule.PrevPageAnchor = (RectTransform)scene.UiObject("Prev", comicModule.transform).transform;
        // The previous and next anchors sit one 1920-unit width to either side of Center, which is
        // left at local zero. A page moving from Next to Center travels 1920 units to the left.
        comicModule.PrevPageAnchor.localPosition = new Vector3(-1920, 0, 0);
        comicModule.NextPageAnchor = (RectTransform)scene.UiObject("Next", comicModule.transform).transform;
        comicModule.NextPageAnchor.localPosition = new Vector3(1920, 0, 0);
        // The prompt row shows Prev, Next and Select in that order, because InputPrompts adds the
        // data in argument order.
        comicModule.InputPrompts = InputPrompts(scene, comicModule.transform,
            InputKeyEntryData.InputType.Prev, InputKeyEntryData.InputType.Next, InputKeyEntryData.InputType.Select);

        var settings = Panel<SettingsUiController>(scene, root.transform);
        // The PC canvas is the panel's own Landscape canvas. The console canvas is a third canvas
        // under the same controller, beside Landscape and Portrait.
        settings.LandScapeCanvasPC = settings.LandScapeCanvas;
        settings.LandScapeCanvasConsole = Canvas(scene, settings.transform, "LandscapeConsole");
        // The PC canvas on Windows and OSX, the console canvas elsewhere: both carry the same frame.
        Settings(scene, settings.LandScapeCanvasPC);
        // Each call builds a separate SettingsCanvas with its own sliders and buttons. The two
        // frames share no objects.
        Settings(scene, settings.LandScapeCanvasConsole);

        // Each helper below takes the panel Panel just made and fills only its landscape canvas.
        Journal(scene, Panel<JournalUiController>(scene, root.transform));
        Panel<PerkSelectionUiController>(scene, root.transform);
        Panel<DepositPerkUiController>(scene, root.transform);
        Panel<WithdrawlPerkUiController>(scene, root.transform);
        PerkUnlockables(scene, Panel<PerkUnlockablesUiController>(scene, root.transform));
        PotionUnlockables(scene, Panel<PotionUnlockablesUiController>(scene, root.transform));
        CharacterSelectionFrame(scene, Panel<CharacterSelectionUIController>(scene, root.transform));
        StreakLeaderboard(scene, Panel<StreakLeaderBoardUiController>(scene, root.transform));
        var summary = Panel<EndGameSummaryUiController>(scene, root.transform);
        // The summary is a single Text on the landscape canvas.
        summary.SummaryText = Label(scene, summary.LandScapeCanvas.transform, "SummaryText");
        Forms(scene, root.transform);
        var credits = Panel<CreditsUiController>(scene, root.transform);
        var turboSlammer = Panel<TurboSlammerTransitionUiController>(scene, root.transform);
        var checkpoints = Panel<CheckpointSelectionUiController>(scene, root.transform);
        // The three panels are made here first and handed over together, so RunFrames can fill
        // each landscape canvas.
        RunFrames(scene, credits, turboSlammer, checkpoints);
        var notifications = Panel<NotificationUiController>(scene, root.transform);
        // NotificationUiController finds the manager on its active canvas.
        var notificationManager = BootScene.Add<NotificationManagerModule>(notifications.LandScapeCanvas.gameObject);
        // Notifications go into a child container, not onto the manager's own object.
        notificationManager.NotificationContainer = scene.UiObject("Notifications", notificationManager.transform).transform;
        Panel<EndDemoUiController>(scene, root.transform);
        Panel<DebugUiController>(scene, root.transform);
        Panel<CellBlockTranstionUiController>(scene, root.transform);

        // NotificationController is a scene object outside the UI root. Only its prefabs are UI
        // templates.
        var notificationController = BootScene.Add<NotificationController>(scene.Object("NotificationController"));
        // Each prefab is named after its module type and notification type, e.g.
        // "UnlockableNotificationItemModule Unlockable". That keeps the two
        // UnlockableNotificationItemModule prefabs apart (Unlockable and FirstPotion), and
        // likewise the two PotionNotificationModule ones.
        notificationController.UnlockableNotificationPrefab = Notification<UnlockableNotificationItemModule>(scene, NotificationController.NotifcationType.Unlockable);
        notificationController.CharacterUnlockNotificationPrefab = Notification<UnlockedCharacterNotificationItemModule>(scene, NotificationController.NotifcationType.CharacterUnlock);
        notificationController.FirstPotionNotificationPrefab = Notification<UnlockableNotificationItemModule>(scene, NotificationController.NotifcationType.FirstPotion);
        notificationController.RevealedPotionNotificationPrefab = Notification<PotionNotificationModule>(scene, NotificationController.NotifcationType.RevealedPotion);
        notificationController.UnlockedPotionNotificationPrefab = Notification<PotionNotificationModule>(scene, NotificationController.NotifcationType.Unlockable);
        notificationController.PerkUnlockNoticiationPrefab = Notification<PerkNotificationModule>(scene, NotificationController.NotifcationType.Unlockable);

        // The effects object is the last child of the root, so it is drawn over every panel made
        // before it.
        var screenEffects = scene.UiObject("EffectsController", root.transform);
        var effects = BootScene.Add<EffectsController>(screenEffects);
        // Each overlay fills its out parameter with its Image and returns its CanvasGroup, so one
        // call sets both fields of a pair.
        effects.Fade = Overlay(scene, screenEffects.transform, "Fade", out effects.FadeImage);
        effects.BackgroundFlash = Overlay(scene, screenEffects.transform, "BackgroundFlash", out effects.BackgroundFlashImage);
        // Sibling order sets draw order in Unity UI: ForegroundFlash draws over BackgroundFlash,
        // which draws over Fade.
        effects.ForegroundFlash = Overlay(scene, screenEffects.transform, "ForegroundFlash", out effects.ForegroundFlashImage);
    }

    /// <summary>
    /// The character selection: the frame with the header, the starting perk card, the confirm
    /// prompt and the bar of all avatars in a row (the arrows move between the unlocked ones); the
    /// camera's character selection state looks on the characters.
    /// </summary>
    static void CharacterSelectionFrame(BootScene scene, CharacterSelectionUIController panel)
    {
        // The frame holds its cards itself: Container is the frame's own transform.
        var frame = BootScene.Add<CharacterSelectionFrameModule>(scene.UiObject("CharacterSelectionFrame", panel.LandScapeCanvas.transform));
        frame.Container = frame.transform;
        frame.OffscreenAnchor = scene.UiObject("Offscreen", frame.transform).transform;
        // Offscreen sits one 1920-unit width to the right of Center, which stays at local zero.
        frame.OffscreenAnchor.localPosition = new Vector3(1920, 0, 0);
        frame.CenterAnchor = scene.UiObject("Center", frame.transform).transform;

        var header = BootScene.Add<CharacterSelectionHeaderModule>(scene.UiObject("Header", frame.transform));
        header.NameText = BootScene.Add<Text>(scene.UiObject("Name", header.transform));
        header.PrisonerNumberText = BootScene.Add<Text>(scene.UiObject("PrisonerNumber", header.transform));
        header.PortraitImage = BootScene.Add<Image>(scene.UiObject("Portrait", header.transform));
        frame.CharacterHeader = header;

        // The perk card is a template. It has a Button, and its setter's Image is on the card
        // itself, with Name and Description texts as children.
        var perk = scene.UiPrefab("StartingPerkCard");
        BootScene.Add<Button>(perk);
        frame.PerkPrefab = BootScene.Add<PerkSelectionNavigationItem>(perk);
        frame.PerkPrefab.Setter = BootScene.Add<PerkUiSetter>(perk);
        frame.PerkPrefab.Setter.Image = BootScene.Add<Image>(perk);
        frame.PerkPrefab.Setter.Name = BootScene.Add<Text>(scene.UiPrefab("Name", perk.transform));
        frame.PerkPrefab.Setter.Description = BootScene.Add<Text>(scene.UiPrefab("Description", perk.transform));

        // A Select prompt row under the frame. The returned module is not kept here.
        InputPrompts(scene, frame.transform, InputKeyEntryData.InputType.Select);

        var bar = BootScene.Add<CharacterNavigationBarModule>(scene.UiObject("CharacterBar", frame.transform));
        bar.ItemContainer = bar.transform;
        // Overrides EntryColumn's default vertical step. The bar's items go in a row 100 units
        // apart, at x 0, 100, 200 and so on.
        BootScene.Add<EntryColumn>(bar.gameObject).Step = new Vector3(100, 0, 0);
        var item = scene.UiPrefab("CharacterBarItem");
        BootScene.Add<Button>(item);
        var barItem = BootScene.Add<CharacterNavigationBarItemModule>(item);
        barItem.Thumbnail = BootScene.Add<Image>(scene.UiPrefab("Thumbnail", item.transform));
        // The placeholder sprite is made in code with only a name.
        barItem.MissingImage = new Sprite { name = "Missing" };
        bar.ItemPrefab = barItem;

        // The camera looks on where the selection's characters stand.
        var sockets = scene.Root.GetComponentInChildren<CharacterSelectionController>(true);
        // Throws a NullReferenceException if no CharacterSelectionController is under scene.Root.
        // With includeInactive true, an inactive one is still found.
        scene.Camera.GetComponent<CameraState_CharacterSelection>().CameraAnchor = sockets.centerSocket.transform;
    }

    /// <summary>
    /// The frames at the start and end of a run: the credits roll with their entry container, the
    /// exit and enter signs between runs, and the checkpoint buttons with their entry prefab.
    /// </summary>
    static void RunFrames(BootScene scene, CreditsUiController credits, TurboSlammerTransitionUiController turboSlammer, CheckpointSelectionUiController checkpoints)
    {
        // The credits come straight from scene.Data. The frame fills the Entries container from
        // them.
        var creditsFrame = BootScene.Add<CreditsUiFrame>(scene.UiObject("CreditsUiFrame", credits.LandScapeCanvas.transform));
        creditsFrame.Credits = scene.Data.Credits;
        creditsFrame.EntryContainer = (RectTransform)scene.UiObject("Entries", creditsFrame.transform).transform;

        // The exit and enter signs are built alike by Sign and differ only in their names.
        var signs = BootScene.Add<TurboSlammerTransitionUiFrame>(scene.UiObject("TurboSlammerTransitionUiFrame", turboSlammer.LandScapeCanvas.transform));
        signs.ExitSign = Sign(scene, signs.transform, "ExitSign");
        signs.EnterSign = Sign(scene, signs.transform, "EnterSign");

        var checkpointModule = BootScene.Add<CheckpointSelectionModule>(scene.UiObject("CheckpointSelectionModule", checkpoints.LandScapeCanvas.transform));
        checkpointModule.SelectionEntryContainer = checkpointModule.transform;
        // No Step is set, so checkpoint entries stack 50 units apart downward: 0, -50, -100.
        BootScene.Add<EntryColumn>(checkpointModule.gameObject);
        var entry = scene.UiPrefab("CheckpointEntry");
        var item = BootScene.Add<CheckpointSelectionItemModule>(entry);
        item.Button = BootScene.Add<Button>(entry);
        item.TextField = BootScene.Add<Text>(scene.UiPrefab("Label", entry.transform));
        item.Icon = BootScene.Add<Image>(entry);
        // EntryPrefab takes the GameObject itself, unlike the other frames here, which take their
        // module component.
        checkpointModule.EntryPrefab = entry;
    }

    /// <summary>
    /// Stands in for the scene's layout group on a container of buttons made at run time: lays its
    /// children out one under another (or a Step apart, e.g. in a row), and, as a pointer would,
    /// gives the first of them the selection while no active object has it, so Return submits it
    /// and the arrows move it.
    /// </summary>
    public class EntryColumn : MonoBehaviour
    {
        /// <summary>
        /// The offset between neighbours. Entry i goes to Step * i, so with the default, the third
        /// entry sits at (0, -100, 0).
        /// </summary>
        public Vector3 Step = new Vector3(0, -50, 0);

        /// <summary>
        /// Runs every frame after Update, so entries added or removed at run time are laid out
        /// again before rendering.
        /// </summary>
        void LateUpdate()
        {
            // Collects every active Selectable below and on this object, in hierarchy order,
            // nested ones included. Inactive children are skipped and take up no slot.
            var entries = GetComponentsInChildren<Selectable>();
            for (int i = 0; i < entries.Length; i++)
                entries[i].transform.localPosition = Step * i;
            // Needs a current EventSystem, which Inputs.Build creates. Without one this line
            // throws.
            var selected = EventSystem.current.currentSelectedGameObject;
            // Takes the first entry that is both enabled and interactable. A disabled first button
            // passes the selection on to the next one.
            var first = System.Array.Find(entries, e => e.enabled && e.IsInteractable());
            // Selects nothing when no entry qualifies. It leaves a selection on any other active
            // object alone, so it never takes focus away from another panel.
            if (first != null && (selected == null || !selected.activeInHierarchy))
                first.Select();
        }
    }

    static TurboSlammerSignModule Sign(BootScene scene, Transform parent, string name)
    {
        // Each sign has an Animator on its root and a Number text child.
        var sign = BootScene.Add<TurboSlammerSignModule>(scene.UiObject(name, parent));
        sign.AnimationCtrl = BootScene.Add<Animator>(sign.gameObject);
        sign.NumberText = BootScene.Add<Text>(scene.UiObject("Number", sign.transform));
        return sign;
    }

    /// <summary>
    /// The streak leaderboard frame: a scrolled container of entry rows (placement, tag, streak) and
    /// a cancel prompt that leaves it.
    /// </summary>
    static void StreakLeaderboard(BootScene scene, StreakLeaderBoardUiController panel)
    {
        // The scrolled area is on the frame. The rows go into the separate Entries container.
        var frame = BootScene.Add<StreakLeaderboardUiFrame>(scene.UiObject("StreakLeaderboardUiFrame", panel.LandScapeCanvas.transform));
        frame.Container = (RectTransform)scene.UiObject("Entries", frame.transform).transform;
        frame.ScrollRect = BootScene.Add<ScrollRect>(frame.gameObject);
        // The row template holds three Text children: placement, player tag and streak count.
        var entry = BootScene.Add<StreakHighScoreEntryModule>(scene.UiPrefab("StreakEntry"));
        entry.Placement = BootScene.Add<Text>(scene.UiPrefab("Placement", entry.transform));
        entry.PlayerTag = BootScene.Add<Text>(scene.UiPrefab("PlayerTag", entry.transform));
        entry.StreakCount = BootScene.Add<Text>(scene.UiPrefab("StreakCount", entry.transform));
        frame.EntryModulePrefab = entry;
        // A Cancel prompt row. The module is not kept.
        InputPrompts(scene, frame.transform, InputKeyEntryData.InputType.Cancel);
    }

    /// <summary>
    /// The journal: profile, health, attack, perks, revealed potions and buffs, a detail pane and a
    /// cancel prompt that leaves it.
    /// </summary>
    static void Journal(BootScene scene, JournalUiController panel)
    {
        // The detail pane is built first so frame.DetailsModule is set before the other sections.
        var frame = BootScene.Add<JournalFrameModule>(scene.UiObject("JournalFrameModule", panel.LandScapeCanvas.transform));
        var details = BootScene.Add<JournalUIElementDetailModule>(scene.UiObject("Details", frame.transform));
        // Title and Description are UITextTyper objects, each with the Text it types into on the
        // same object.
        details.Title = Typer(scene, details.transform, "Title");
        details.Description = Typer(scene, details.transform, "Description");
        frame.DetailsModule = details;

        var profile = BootScene.Add<JournalUIProfileModule>(scene.UiObject("Profile", frame.transform));
        profile.PortraitImage = BootScene.Add<Image>(scene.UiObject("Portrait", profile.transform));
        profile.Name = Label(scene, profile.transform, "Name");
        var health = BootScene.Add<JournalUIHealthModule>(scene.UiObject("Health", frame.transform));
        health.ValueText = Label(scene, health.transform, "Value");
        health.TotalText = Label(scene, health.transform, "Total");
        // The attack module's value label is parented to the frame, not to the AttackPower object.
        BootScene.Add<JournalUIAttackPowerModule>(scene.UiObject("AttackPower", frame.transform)).ValueText = Label(scene, frame.transform, "AttackValue");

        var perks = BootScene.Add<AcquiredPerksModule>(scene.UiObject("AcquiredPerks", frame.transform));
        perks.AcquiredPerksContainer = scene.UiObject("Perks", perks.transform).transform;
        // Acquired perks come from a template. The starting perk is a single in-place object built
        // by the same helper.
        perks.AcquiredPerkPrefab = PerkElement(scene, scene.UiPrefab("AcquiredPerk"));
        perks.StartingPerk = PerkElement(scene, scene.UiObject("StartingPerk", perks.transform));
        // PerkElement adds a Button first, so this finds that Button as the frame's default
        // selection.
        frame.DefaultSelected = perks.StartingPerk.GetComponent<Selectable>();

        var potions = BootScene.Add<RevealedPotionsModule>(scene.UiObject("RevealedPotions", frame.transform));
        potions.Container = scene.UiObject("Potions", potions.transform).transform;
        var potion = scene.UiPrefab("RevealedPotion");
        BootScene.Add<Button>(potion);
        var potionElement = BootScene.Add<RevealedPotionElement>(potion);
        // Inner and Outer are separate Image children, the same two parts PotionSetter builds.
        potionElement.Inner = BootScene.Add<Image>(scene.UiPrefab("Inner", potion.transform));
        potionElement.Outer = BootScene.Add<Image>(scene.UiPrefab("Outer", potion.transform));
        potions.Prefab = potionElement;

        var buffs = BootScene.Add<JournalUIBuffModule>(scene.UiObject("Buffs", frame.transform));
        buffs.IconContainer = scene.UiObject("Icons", buffs.transform).transform;
        var buffIcon = scene.UiPrefab("BuffIcon");
        BootScene.Add<Button>(buffIcon);
        // The journal buff icon's Image is on the prefab root, next to its Button.
        buffs.BuffIconPrefab = BootScene.Add<JournalUiBuffIconModule>(buffIcon);
        buffs.BuffIconPrefab.IconImage = BootScene.Add<Image>(buffIcon);

        InputPrompts(scene, frame.transform, InputKeyEntryData.InputType.Cancel);
    }

    /// <summary>
    /// The perk book: a bar of every enabled perk (a placeholder image for those never received)
    /// and the card of the selected one, which slides in from offscreen; a cancel prompt leaves it.
    /// </summary>
    static void PerkUnlockables(BootScene scene, PerkUnlockablesUiController panel)
    {
        var frame = BootScene.Add<PerkUnlockablesFrameModule>(scene.UiObject("PerkUnlockablesFrame", panel.LandScapeCanvas.transform));
        // Fills the frame's three anchor fields through out parameters. Offscreen is placed 1920
        // to the right.
        UnlockableAnchors(scene, frame.transform, out frame.Container, out frame.OffscreenAnchor, out frame.CenterAnchor);
        var card = scene.UiPrefab("PerkUnlockableCard");
        frame.Prefab = BootScene.Add<PerkSelectionNavigationItem>(card);
        frame.Prefab.Setter = BootScene.Add<PerkUiSetter>(card);
        frame.Prefab.Setter.Image = BootScene.Add<Image>(card);
        frame.Prefab.Setter.Name = BootScene.Add<Text>(scene.UiPrefab("Name", card.transform));
        frame.Prefab.Setter.Description = BootScene.Add<Text>(scene.UiPrefab("Description", card.transform));

        var bar = BootScene.Add<PerkNavigationBarModule>(scene.UiObject("PerkBar", frame.transform));
        bar.ItemContainer = scene.UiObject("Items", bar.transform).transform;
        // The column is on the Items container, not on the bar. With the default Step, the perk
        // items stack 50 units apart downward.
        BootScene.Add<EntryColumn>(bar.ItemContainer.gameObject);
        // A named blank sprite stands for perks never received.
        bar.MissingPerkImage = new Sprite { name = "Missing" };
        var item = scene.UiPrefab("PerkBarItem");
        BootScene.Add<Button>(item);
        bar.ItemPrefab = BootScene.Add<PerkNavigationBarItemModule>(item);
        bar.ItemPrefab.Thumbnail = BootScene.Add<Image>(scene.UiPrefab("Thumbnail", item.transform));

        InputPrompts(scene, frame.transform, InputKeyEntryData.InputType.Cancel);
    }

    /// <summary>
    /// The potion book: a bar of every enabled potion (hidden for those never drunk) and the card
    /// of the selected one with its description; a cancel prompt leaves it.
    /// </summary>
    static void PotionUnlockables(BootScene scene, PotionUnlockablesUiController panel)
    {
        var frame = BootScene.Add<PotionUnlockableFrameModule>(scene.UiObject("PotionUnlockableFrame", panel.LandScapeCanvas.transform));
        // Uses the same anchors as the perk book: a Card container, Offscreen at x 1920 and Center
        // at zero.
        UnlockableAnchors(scene, frame.transform, out frame.Container, out frame.OffscreenAnchor, out frame.CenterAnchor);
        var card = scene.UiPrefab("PotionUnlockableCard");
        frame.Prefab = BootScene.Add<PotionUnlockableDetailsModule>(card);
        frame.Prefab.Description = BootScene.Add<Text>(scene.UiPrefab("Description", card.transform));
        // The card and each bar item get their own PotionSetter, each with separate Inner and
        // Outer images.
        frame.Prefab.Setter = PotionSetter(scene, card.transform);

        var bar = BootScene.Add<PotionUnlockableNavigationBarModule>(scene.UiObject("PotionBar", frame.transform));
        bar.ItemContainer = scene.UiObject("Items", bar.transform).transform;
        // As in the perk book, the column goes on Items and uses the default downward step.
        BootScene.Add<EntryColumn>(bar.ItemContainer.gameObject);
        var item = scene.UiPrefab("PotionBarItem");
        BootScene.Add<Button>(item);
        bar.ItemPrefab = BootScene.Add<PotionUnlockableNavigationBarItemModule>(item);
        bar.ItemPrefab.Setter = PotionSetter(scene, item.transform);

        InputPrompts(scene, frame.transform, InputKeyEntryData.InputType.Cancel);
    }

    /// <summary>
    /// All three are children of the frame. Only Offscreen is moved, and Card and Center stay at
    /// local zero.
    /// </summary>
    static void UnlockableAnchors(BootScene scene, Transform frame, out Transform container, out Transform offscreen, out Transform center)
    {
        container = scene.UiObject("Card", frame).transform;
        offscreen = scene.UiObject("Offscreen", frame).transform;
        offscreen.localPosition = new Vector3(1920, 0, 0);
        center = scene.UiObject("Center", frame).transform;
    }

    /// <summary>
    /// Builds a potion image from two layered Image children, Inner before Outer.
    /// </summary>
    static PotionUiSetter PotionSetter(BootScene scene, Transform parent)
    {
        var setter = BootScene.Add<PotionUiSetter>(scene.UiPrefab("Potion", parent));
        setter.Inner = BootScene.Add<Image>(scene.UiPrefab("Inner", setter.transform));
        setter.Outer = BootScene.Add<Image>(scene.UiPrefab("Outer", setter.transform));
        return setter;
    }

    /// <summary>
    /// The Button goes in before the element, so the object already has its Selectable when the
    /// element is added. Journal relies on this through GetComponent&lt;Selectable&gt;.
    /// </summary>
    static AcquiredPerkElement PerkElement(BootScene scene, GameObject go)
    {
        BootScene.Add<Button>(go);
        var element = BootScene.Add<AcquiredPerkElement>(go);
        element.Image = BootScene.Add<Image>(go);
        return element;
    }

    /// <summary>
    /// The Text sits on the typer's own object, not on a child.
    /// </summary>
    static UITextTyper Typer(BootScene scene, Transform parent, string name)
    {
        var typer = BootScene.Add<UITextTyper>(scene.UiObject(name, parent));
        typer.Text = BootScene.Add<Text>(typer.gameObject);
        return typer;
    }

    /// <summary>
    /// A bare Text on a new UI object. The caller keeps it or lets it be.
    /// </summary>
    static Text Label(BootScene scene, Transform parent, string name)
    {
        return BootScene.Add<Text>(scene.UiObject(name, parent));
    }

    /// <summary>
    /// The settings frame on a canvas: the two volume sliders and the buttons one under another
    /// (the d-pad moves between them), the exit and erase-data confirmations, the controls sub-menu
    /// with the keyboard remapping, and the select and cancel prompts.
    /// </summary>
    static void Settings(BootScene scene, CanvasGroup canvas)
    {
        // The settings frame has its own CanvasGroup beneath the canvas passed in, so it can be
        // faded or blocked separately from that canvas.
        var go = scene.UiObject("SettingsCanvas", canvas.transform);
        BootScene.Add<CanvasGroup>(go);
        var frame = BootScene.Add<SettingsCanvas>(go);
        // y is lowered before each call, so the first element sits at -50. The rows run Music -50,
        // Sfx -100, CameraStyle -150, Controls -200, Language -250, EraseData -300, ReturnToHub
        // -350, ExitGame -400 and Close -450.
        float y = 0;
        frame.MusicVolumeSlider = BootScene.Add<Slider>(Element(scene, go.transform, "MusicVolume", y -= 50));
        frame.SfxVolumeSlider = BootScene.Add<Slider>(Element(scene, go.transform, "SfxVolume", y -= 50));
        frame.CameraStyleButton = ButtonWithText(scene, go.transform, "CameraStyle", y -= 50);
        frame.ControlsButton = Choice(scene, go.transform, "Controls", y -= 50);
        frame.ChangeLanguageButton = Choice(scene, go.transform, "Language", y -= 50);
        frame.PromptEraseDataButton = ButtonWithText(scene, go.transform, "EraseData", y -= 50);
        frame.ReturnToHubworldButton = Choice(scene, go.transform, "ReturnToHub", y -= 50);
        frame.ExitGameButton = Choice(scene, go.transform, "ExitGame", y -= 50);
        frame.CloseButton = Choice(scene, go.transform, "Close", y -= 50);
        // These report their selection too, which the frame and the selection keeper go by.
        foreach (var entry in new Selectable[] { frame.MusicVolumeSlider, frame.SfxVolumeSlider, frame.CameraStyleButton, frame.PromptEraseDataButton })
            BootScene.Add<SelectableElement>(entry.gameObject);

        // The exit confirmation is shown and hidden through its CanvasGroup, and stays active.
        var exit = scene.UiObject("ExitGameConfirmation", go.transform);
        frame.ExitGameConfirmationPopup = BootScene.Add<CanvasGroup>(exit);
        // y keeps falling from the main column, so Proceed is at -500 and Cancel at -550 under the
        // exit object.
        frame.ExitGameConfirmation_ProccedButton = Choice(scene, exit.transform, "Proceed", y -= 50);
        frame.ExitGameConfirmation_CancelButton = Choice(scene, exit.transform, "Cancel", y -= 50);

        frame.EraseDataConfirmationPopup = scene.UiObject("EraseDataConfirmation", go.transform);
        frame.ConfirmEraseDataButton = ButtonWithText(scene, frame.EraseDataConfirmationPopup.transform, "Confirm", y -= 50);
        // Confirm and Cancel go on at -600 and -650. Both are plain Buttons, not
        // SelectableElements.
        frame.CancelEraseDataButton = ButtonWithText(scene, frame.EraseDataConfirmationPopup.transform, "Cancel", y -= 50);
        // The erase confirmation is hidden by deactivating it, unlike the exit one.
        frame.EraseDataConfirmationPopup.SetActive(false);

        // The sub-menu stays usable while the root frame above it is made non-interactable.
        var controls = scene.UiObject("Controls", go.transform);
        // With ignoreParentGroups set, the CanvasGroup of the frame above no longer limits this
        // sub-menu.
        BootScene.Add<CanvasGroup>(controls).ignoreParentGroups = true;
        var remap = BootScene.Add<KeyboardRemapModule>(scene.UiObject("KeyboardRemapModule", controls.transform));
        // The remap column starts again from zero: UpLeft -50, UpRight -100, DownRight -150,
        // DownLeft -200 and Defaults -250.
        y = 0;
        // Each remap button has an Animator beside its Button, from RemapButton.
        remap.UpLeftButton = RemapButton(scene, remap.transform, "UpLeft", y -= 50);
        remap.UpRightButton = RemapButton(scene, remap.transform, "UpRight", y -= 50);
        remap.DownRightButton = RemapButton(scene, remap.transform, "DownRight", y -= 50);
        remap.DownLeftButton = RemapButton(scene, remap.transform, "DownLeft", y -= 50);
        remap.DefaultsButton = ButtonWithText(scene, remap.transform, "Defaults", y -= 50);
        remap.MessageText = Label(scene, remap.transform, "Message");
        // These are ids for localized text, not the text that is shown.
        remap.CannotBindTextId = "remap.cannotbind";
        remap.UpLeftKeyUnboundTextId = "remap.upleft.unbound";
        remap.UpRightKeyUnboundTextId = "remap.upright.unbound";
        remap.DownLeftKeyUnboundTextId = "remap.downleft.unbound";
        remap.DownRightKeyUnboundTextId = "remap.downright.unbound";
        var subMenu = BootScene.Add<SettingSubMenuModule>(controls);
        // The sub-menu's own prompt row shows only Back.
        subMenu.InputPrompts = InputPrompts(scene, controls.transform, InputKeyEntryData.InputType.Back);
        frame.ControlsSubMenu = subMenu;
        // The controls sub-menu starts inactive.
        controls.SetActive(false);

        // The frame's main prompt row shows Select, then Cancel.
        frame.InputPrompt = InputPrompts(scene, go.transform, InputKeyEntryData.InputType.Select, InputKeyEntryData.InputType.Cancel);
    }

    /// <summary>
    /// A UI object at height y under parent, in the column the d-pad walks.
    /// </summary>
    static GameObject Element(BootScene scene, Transform parent, string name, float y)
    {
        // Only y is set. x and z stay zero, so every element lines up in a single column.
        var go = scene.UiObject(name, parent);
        go.transform.localPosition = new Vector3(0, y, 0);
        return go;
    }

    static Button ButtonWithText(BootScene scene, Transform parent, string name, float y)
    {
        // Every button gets a child Text named "Text", which the caller does not store.
        var button = BootScene.Add<Button>(Element(scene, parent, name, y));
        Label(scene, button.transform, "Text");
        return button;
    }

    /// <summary>
    /// A button that the frame confirms through its selectable element.
    /// </summary>
    static SelectableElement Choice(BootScene scene, Transform parent, string name, float y)
    {
        // Returns the SelectableElement rather than the Button. Both sit on the same object.
        return BootScene.Add<SelectableElement>(ButtonWithText(scene, parent, name, y).gameObject);
    }

    static Button RemapButton(BootScene scene, Transform parent, string name, float y)
    {
        // A text button with an Animator added beside it.
        var button = ButtonWithText(scene, parent, name, y);
        BootScene.Add<Animator>(button.gameObject);
        return button;
    }

    /// <summary>
    /// A notification item prefab of the given type: its layout element gives the height it grows
    /// to, and each Text, Image and potion bottle field gets an object of its own.
    /// </summary>
    public static T Notification<T>(BootScene scene, NotificationController.NotifcationType type) where T : NotificationItemModule
    {
        // The name combines the type and the notification type, e.g. "PotionNotificationModule
        // RevealedPotion".
        var go = scene.UiPrefab(typeof(T).Name + " " + type);
        // Each item reserves at least 100 units of height in a layout.
        BootScene.Add<LayoutElement>(go).minHeight = 100;
        var item = BootScene.Add<T>(go);
        item.Type = type;
        // Type.GetFields() returns only public fields, so private fields are left unset.
        foreach (var field in typeof(T).GetFields())
        {
            // The match is on the exact type. A field declared as a subclass of Text or Image is
            // skipped.
            if (field.FieldType == typeof(Text) || field.FieldType == typeof(Image))
            {
                // Each field gets a child named after the field, holding a component of the
                // field's type.
                field.SetValue(item, BootScene.Add(scene.UiPrefab(field.Name, go.transform), field.FieldType));
            }
            else if (field.FieldType == typeof(PotionUiSetter))
            {
                // A potion field gets the same two-image bottle that PotionSetter builds: Inner,
                // then Outer.
                var setter = BootScene.Add<PotionUiSetter>(scene.UiPrefab(field.Name, go.transform));
                setter.Inner = BootScene.Add<Image>(scene.UiPrefab("Inner", setter.transform));
                setter.Outer = BootScene.Add<Image>(scene.UiPrefab("Outer", setter.transform));
                field.SetValue(item, setter);
            }
        }
        return item;
    }

    /// <summary>
    /// A full-screen image on its own canvas group, clear until an effect shows it.
    /// </summary>
    static CanvasGroup Overlay(BootScene scene, Transform parent, string name, out Image image)
    {
        // The Image and the CanvasGroup share one object, so the group's alpha fades exactly that
        // image.
        var go = scene.UiObject(name, parent);
        image = BootScene.Add<Image>(go);
        var group = BootScene.Add<CanvasGroup>(go);
        // With alpha at zero the overlay is invisible.
        group.alpha = 0;
        return group;
    }

    /// <summary>
    /// A panel controller on its own object, with a landscape and a portrait canvas under it.
    /// </summary>
    static T Panel<T>(BootScene scene, Transform parent) where T : MonoBehaviour
    {
        // The object is named after the controller type, e.g. "SettingsUiController".
        var go = scene.UiObject(typeof(T).Name, parent);
        var controller = BootScene.Add<T>(go);
        // The as-cast gives null unless T derives from UiController<T>, and the next line would
        // then throw. Every T used in this class has to meet that.
        var panel = controller as UiController<T>;
        // Landscape is made before Portrait, so it is the first child under the controller.
        panel.LandScapeCanvas = Canvas(scene, go.transform, "Landscape");
        panel.PortaitCanvas = Canvas(scene, go.transform, "Portrait");
        return controller;
    }

    static CanvasGroup Canvas(BootScene scene, Transform parent, string name)
    {
        var go = scene.UiObject(name, parent);
        // Each canvas has its own GraphicRaycaster, so pointer events reach the buttons on it.
        BootScene.Add<Canvas>(go);
        BootScene.Add<GraphicRaycaster>(go);
        // Returns the CanvasGroup. Callers that need the Canvas fetch it with GetComponent on the
        // same object.
        return BootScene.Add<CanvasGroup>(go);
    }

    static PlayerHeathBarModule HealthBar(BootScene scene)
    {
        var go = scene.UiPrefab("PlayerHealthBar");
        var bar = BootScene.Add<PlayerHeathBarModule>(go);
        bar.HealthSlider = BootScene.Add<Slider>(scene.UiPrefab("Slider", go.transform));
        bar.HealthNumberText = BootScene.Add<Text>(scene.UiPrefab("Number", go.transform));
        bar.Animator = BootScene.Add<Animator>(go);
        // The shake moves the bar's own RectTransform. The cast requires UiPrefab to give a
        // RectTransform.
        bar.ShakeRectTransform = (RectTransform)go.transform;
        bar.BloodSplaterGameObject = scene.UiPrefab("BloodSplatter", go.transform);
        var armor = BootScene.Add<ArmorPointsModule>(scene.UiPrefab("Armor", go.transform));
        armor.ArmorPortraitAnimator = BootScene.Add<Animator>(armor.gameObject);
        // Three armor points, named "ArmorPoint 0" to "ArmorPoint 2". Each has an Animator and an
        // Image on its own object.
        var points = new ArmorPointModule[3];
        for (int i = 0; i < points.Length; i++)
        {
            var point = scene.UiPrefab("ArmorPoint " + i, armor.transform);
            points[i] = BootScene.Add<ArmorPointModule>(point);
            points[i].Animator = BootScene.Add<Animator>(point);
            points[i].WholeShieldGraphic = BootScene.Add<Image>(point);
        }
        armor.ArmorModules = points;
        // ArmorGraphics holds the points' transforms in the same order as ArmorModules, so index i
        // refers to the same point in both arrays.
        armor.ArmorGraphics = System.Array.ConvertAll(points, p => p.transform);
        bar.ArmorPoints = armor;
        return bar;
    }

    /// <summary>
    /// An input prompt row under parent, one entry per input type.
    /// </summary>
    public static InputKeyModule InputPrompts(BootScene scene, Transform parent, params InputKeyEntryData.InputType[] types)
    {
        // Each call makes a new row named InputPrompts under the parent, with its own entry
        // template.
        var prompts = BootScene.Add<InputKeyModule>(scene.UiObject("InputPrompts", parent));
        prompts.InputKeyContainer = prompts.transform;
        prompts.InputKeyModulePrefab = InputKeyEntry(scene);
        // InputData is filled in argument order. With no types given, the row is empty.
        foreach (var type in types)
            prompts.InputData.Add(scene.Data.InputKeys[type]);
        return prompts;
    }

    static InputKeyEntryModule InputKeyEntry(BootScene scene)
    {
        // The entry template has a CanvasGroup and an Animator on its root, with the four text and
        // icon parts as children.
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

    /// <summary>
    /// The floor feedback form and the language screen: each panel shows one text, the ratings
    /// and the language chosen.
    /// </summary>
    static void Forms(BootScene scene, Transform parent)
    {
        // Both forms are ordinary panels, each with a single Text on its landscape canvas.
        var feedback = Panel<FeedbackSubmissionUiController>(scene, parent);
        feedback.RatingsText = Label(scene, feedback.LandScapeCanvas.transform, "RatingsText");
        var language = Panel<localization.LocalizationUiController>(scene, parent);
        language.LanguageText = Label(scene, language.LandScapeCanvas.transform, "LanguageText");
    }
}
