/*
 * Drives the menus end to end through a booted scene. Most tests boot to play, then send key
 * presses, pad buttons or UI events, run frames with Engine.Run, and check the master game state,
 * the UI state and the text shown by menu modules. Submit and Move send submit and move events
 * straight into the event system. OpenRemapping chains Escape, the Controls button and Return to
 * reach the key remapping module, which three tests share. Tests that attach a virtual InControl
 * pad detach it in a finally block, and the remap test checks a binding across a second boot on
 * the same save folder.
 */
using System.Linq;
using _DataPersistance;
using _DataPersistance.Plunge;
using InControl;
using input.remapping;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Sends the submit event directly to the element's GameObject instead of pressing a key, then
    /// runs half a second of frames so whatever the handler starts has time to act before the
    /// caller asserts.
    /// </summary>
    static void Submit(Component element)
    {
        ExecuteEvents.Execute(element.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        Engine.Run(0.5f);
    }

    /// <summary>
    /// Looks the canvas up on every access instead of caching it, and takes the first one found.
    /// Unity's FindObjectsOfType returns only active objects, so First throws
    /// InvalidOperationException unless the settings canvas is loaded and active.
    /// </summary>
    static SettingsCanvas Settings => Object.FindObjectsOfType<SettingsCanvas>().First();

    [Fact]
    public void PadMenuButtonOpensTheJournalWithThePlayersHealthAndCancelReturnsToPlayThenTheDPadWalksSettings()
    {
        Scene.BootToPlaying();
        // A virtual device named Pad is attached after boot. The d-pad presses later in the test
        // go to it directly, while the Action4 press below goes through InputController's device
        // 0.
        var pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        try
        {
            // Frames run for one second before the first press, so the press lands on a settled
            // scene.
            Engine.Run(1f);
            InputController.GetInputDevice(0).Press(InputControlType.Action4);
            Engine.Run(1f);
            Assert.Equal(MasterGameStateController.GameStates.Menu, Scene.State);
            Assert.Equal(UiStateType.MENU, UiStateController.Instance.Current);
            var health = Object.FindObjectOfType<JournalUIHealthModule>();
            // The journal modules must show the player's current health point value and attack
            // power as plain text.
            Assert.Equal(GameInfo.Player.HealthCtrl.HealthPoints.value.ToString(), health.ValueText.text);
            Assert.Equal(GameInfo.Player.AttackPower.ToString(), Object.FindObjectOfType<JournalUIAttackPowerModule>().ValueText.text);

            // From the journal, Escape acts as cancel and returns the master state to Playing.
            Scene.Press(KeyCode.Escape);
            Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);

            // After the journal, the d-pad walks down every Settings entry and back up.
            Scene.Press(KeyCode.Escape);
            // The entries are the interactable Selectables under the settings canvas, in hierarchy
            // order. The test expects this order to match d-pad navigation and the first entry to
            // be selected when the menu opens.
            var entries = Settings.GetComponentsInChildren<Selectable>().Where(s => s.IsInteractable()).Select(s => s.gameObject).ToList();
            Assert.Same(entries[0], EventSystem.current.currentSelectedGameObject);
            // Worked example with four entries, indices 0 to 3: DPadDown visits 1, 2 and 3, then
            // DPadUp visits 2, 1 and 0. Each press must move the selection exactly one entry, and
            // every entry is checked in both directions. Each pass starts one past the entry that
            // is already selected.
            foreach (var (button, step) in new[] { (InputControlType.DPadDown, 1), (InputControlType.DPadUp, -1) })
            {
                for (int i = step > 0 ? 1 : entries.Count - 2; i >= 0 && i < entries.Count; i += step)
                {
                    pad.Press(button);
                    Engine.Run(0.5f);
                    Assert.Same(entries[i], EventSystem.current.currentSelectedGameObject);
                }
            }
        }
        finally
        {
            // Detached in finally so that a failed assert does not leave the pad attached for
            // later tests.
            InputManager.DetachDevice(pad);
        }
    }

    /// <summary>An arrow key on the selected UI element, as the host's input module sends it.</summary>
    static void Move(MoveDirection direction)
    {
        // The event goes to whatever is selected. On a horizontal Unity Slider, Left and Right
        // change the value by a tenth of its range and Up and Down move the selection, which is
        // what the settings test relies on. Each move is followed by 0.2 seconds of frames.
        ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new AxisEventData(EventSystem.current) { moveDir = direction }, ExecuteEvents.moveHandler);
        Engine.Run(0.2f);
    }

    [Fact]
    public void SettingsArrowKeysStepTheMasterVolumesCameraStyleCyclesAndCancelOrCloseResumesPlay()
    {
        Scene.BootToPlaying();
        // From play, a single Escape opens Settings directly.
        Scene.Press(KeyCode.Escape);
        Assert.Equal(MasterGameStateController.GameStates.Settings, Scene.State);

        // The music slider is selected first; left steps it down a tenth, down moves to the effects slider.
        Assert.Same(Settings.MusicVolumeSlider.gameObject, EventSystem.current.currentSelectedGameObject);
        // Worked trace: music at 1.0 drops to 0.9 after one Left. Down moves to the effects
        // slider, and two Lefts take it from 1.0 to 0.8. The asserts read AudioController, not the
        // sliders, so each slider change must reach the master volumes. Both compare to three
        // decimal places.
        Move(MoveDirection.Left);
        Move(MoveDirection.Down);
        Move(MoveDirection.Left);
        Move(MoveDirection.Left);
        Assert.Equal(0.9f, AudioController.Instance.MasterMusicVolume, 3);
        Assert.Equal(0.8f, AudioController.Instance.MasterSfxVolume, 3);

        // Submitting the camera style button must change the current style and relabel the
        // button's Text with the new style's enum name.
        var style = CameraStateController.Instance.CurrerntPlayingCameraStyle;
        Submit(Settings.CameraStyleButton);
        Assert.NotEqual(style, CameraStateController.Instance.CurrerntPlayingCameraStyle);
        Assert.Equal(CameraStateController.Instance.CurrerntPlayingCameraStyle.ToString(), Settings.CameraStyleButton.GetComponentInChildren<Text>().text);

        // Here Escape is the cancel path out of Settings.
        Scene.Press(KeyCode.Escape);
        Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);

        // Close leaves Settings as Cancel does.
        Scene.Press(KeyCode.Escape);
        // Return submits whatever holds the selection, so the close button is selected first.
        Settings.CloseButton.Select();
        Scene.Press(KeyCode.Return);
        Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
    }

    /// <summary>Settings, then Controls, then the remapping module.</summary>
    static KeyboardRemapModule OpenRemapping()
    {
        // Expects to start in play: Escape opens Settings, Return submits the selected Controls
        // button, and half a second passes before the submenu must be active. Unity's
        // FindObjectOfType returns null if no active KeyboardRemapModule exists.
        Scene.Press(KeyCode.Escape);
        Settings.ControlsButton.Select();
        Scene.Press(KeyCode.Return, 0.5f);
        Assert.True(Settings.ControlsSubMenu.gameObject.activeInHierarchy);
        return Object.FindObjectOfType<KeyboardRemapModule>();
    }

    [Fact]
    public void ARemappedMoveKeyIsSavedAndMovesThePlayerAfterARestart()
    {
        // A fresh save folder, so the second boot reads only the binding written by this test.
        var save = Scene.NewSaveFolder();
        Scene.BootToPlaying(save);
        var remap = OpenRemapping();

        // Submitting the up-left button makes the module wait for a key. The next press, W,
        // becomes the binding, and the button label shows the key's name.
        Submit(remap.UpLeftButton);
        Scene.Press(KeyCode.W, 0.5f);
        Assert.Equal(KeyCode.W, InputRemapController.Instance.UpLeft.KeyCode);
        Assert.Equal("W", remap.UpLeftButton.GetComponentInChildren<Text>().text);

        // Rebooting on the same save must load the binding before any menu runs. Return is pressed
        // at most six times to get past the boot screens, and the player's plunge must end before
        // any move is tried.
        Scene.Boot(save);
        Assert.Equal(KeyCode.W, InputRemapController.Instance.UpLeft.KeyCode);
        for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
            Scene.Press(KeyCode.Return);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
        var start = GameInfo.Player.DominateSpace;
        // Q is up-left's default key, as the defaults test shows, so once up-left is W, pressing Q
        // must leave the player where it stands.
        Scene.Press(KeyCode.Q);
        Assert.Same(start, GameInfo.Player.DominateSpace);
        // Which key can move depends on which tiles are free, so the first key that changes the
        // player's space passes the test, and only the loop running out fails it.
        foreach (var key in new[] { KeyCode.W, KeyCode.E, KeyCode.D, KeyCode.A })
        {
            Scene.Press(key);
            if (GameInfo.Player.DominateSpace != start)
                return;
        }
        Assert.Fail("no move key moved the player");
    }

    [Fact]
    public void RemappingRefusesABlacklistedKeyUnbindsAClashingKeyAndRestoresDefaults()
    {
        Scene.BootToPlaying();
        var remap = OpenRemapping();

        Submit(remap.UpLeftButton);
        // LeftControl is refused: up-left stays on its default Q, and the message names the
        // refused key.
        Scene.Press(KeyCode.LeftControl, 0.5f);
        Assert.Equal(KeyCode.Q, InputRemapController.Instance.UpLeft.KeyCode);
        Assert.Contains("LeftControl", remap.MessageText.text);

        Submit(remap.UpLeftButton);
        // E is up-right's default key. Binding it to up-left takes it away from up-right, which is
        // left as KeyCode.None, and the message reports the clash.
        Scene.Press(KeyCode.E, 0.5f);
        Assert.Equal(KeyCode.E, InputRemapController.Instance.UpLeft.KeyCode);
        Assert.Equal(KeyCode.None, InputRemapController.Instance.UpRight.KeyCode);
        Assert.NotEqual("", remap.MessageText.text);

        // Defaults restores both bindings, including the one the clash left unbound.
        Submit(remap.DefaultsButton);
        Assert.Equal(KeyCode.Q, InputRemapController.Instance.UpLeft.KeyCode);
        Assert.Equal(KeyCode.E, InputRemapController.Instance.UpRight.KeyCode);
    }

    [Fact]
    public void AMoveKeyLeftUnboundByAClashHoldsTheControlsMenuAndIsNotSavedUntilItIsBoundAgain()
    {
        Scene.BootToPlaying();
        var remap = OpenRemapping();

        // Up-left takes up-right's E, then down-right takes the free F: up-right is still unbound.
        Submit(remap.UpLeftButton);
        Scene.Press(KeyCode.E, 0.5f);
        Submit(remap.DownRightButton);
        Scene.Press(KeyCode.F, 0.5f);
        Assert.Equal(KeyCode.None, InputRemapController.Instance.UpRight.KeyCode);
        // While up-right is unbound, no saved InputRemappingStat holds KeyCode.None, even after
        // another binding changes.
        Assert.DoesNotContain(ProgressionController.Instance.GetStats<InputRemappingStat>(), s => s.KeyCode == KeyCode.None);
        // Cancel is refused while a move key is unbound, so the Controls submenu stays open.
        Scene.Press(KeyCode.Escape, 0.5f);
        Assert.True(Settings.ControlsSubMenu.gameObject.activeInHierarchy);

        // Binding up-right to a free key saves it and lets Cancel leave.
        Submit(remap.UpRightButton);
        Scene.Press(KeyCode.R, 0.5f);
        // The up-right binding is read back from the saved progression stats before the menu is
        // closed, so binding a key saves it straight away.
        Assert.Equal(KeyCode.R, ProgressionController.Instance.GetStat<InputRemappingStat>(s => s.InputType == InputType.move_key_UpRight).KeyCode);
        Scene.Press(KeyCode.Escape, 0.5f);
        Assert.False(Settings.ControlsSubMenu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void DevelopmentBuildCheckpointPickerTakesTheArrowAndReturnToTheBossFloor()
    {
        // A static switch on the test engine. It is reset in finally so that later tests boot a
        // normal build.
        Engine.DevelopmentBuild = true;
        try
        {
            Scene.Boot();
            // Return is pressed at most six times until the cell block transition starts, and then
            // the checkpoint picker has two seconds to select an entry.
            for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.CellBlockTransitionIn; i++)
                Scene.Press(KeyCode.Return);
            Assert.True(Scene.RunUntil(() => EventSystem.current.currentSelectedGameObject != null, 2f));
            // The event is sent directly instead of through Move, so no frames run before the new
            // selection is read. One Down from the first checkpoint must reach the entry labelled
            // Boss.
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new AxisEventData(EventSystem.current) { moveDir = MoveDirection.Down }, ExecuteEvents.moveHandler);
            var selected = EventSystem.current.currentSelectedGameObject.GetComponent<CheckpointSelectionItemModule>();
            Assert.Equal("Boss", selected.TextField.text);
            Submit(selected);
            Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing, 10f));
            // The boss floor is the last calculated floor, so its number equals the floor count.
            // For example, with five calculated floors the player must land on floor 5.
            Assert.Equal(Singleton<CellBlockController>.Instance.CalculatedFloors.Length, Singleton<FloorController>.Instance.CurrentFloor.Number);
        }
        finally
        {
            Engine.DevelopmentBuild = false;
        }
    }

    [Fact]
    public void PerkAndPotionBooksShowWhatWasReceivedOrDrunkAndCancelReturnsToPlay()
    {
        Scene.BootToPlaying();
        // The pad's cancel: Escape also opens the settings once the book has closed in the same frame.
        var pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        try
        {
            var master = Singleton<MasterGameStateController>.Instance;
            // The last enabled perk is marked as received before the book opens. The book holds
            // one item per enabled perk, every other item shows the sprite named Missing, and the
            // details container shows the received perk's name.
            var perk = Singleton<PerkStore>.Instance.EnabledPerkPool.Last();
            Singleton<ProgressController>.Instance.OnPerkRecieved(perk);
            master.OpenPerkUnlockablesLookup();
            Engine.Run(1f);
            Assert.Equal(UiStateType.UNLOCKABLEPERKSMENU, UiStateController.Instance.Current);
            var perkItems = Object.FindObjectsOfType<PerkNavigationBarItemModule>();
            Assert.Equal(Singleton<PerkStore>.Instance.EnabledPerkPool.Count, perkItems.Length);
            Assert.All(perkItems.Where(i => i.Data != perk), i => Assert.Equal("Missing", i.Thumbnail.sprite.name));
            Assert.Equal(perk.PerkName, Object.FindObjectOfType<PerkUnlockablesFrameModule>().Container.GetComponentInChildren<PerkUiSetter>().Name.text);
            // Action2 is the pad's cancel. One second later the book must be closed and play
            // resumed.
            pad.Press(InputControlType.Action2);
            Engine.Run(1f);
            Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);

            // The last enabled potion is marked as used. Every other entry must be set to
            // PotionType.Hidden, and the details card shows the used potion's description.
            var potion = Singleton<PotionStore>.Instance.GetEnabledPotions().Last();
            Singleton<ProgressController>.Instance.OnPotionUsed(potion);
            master.OpenPotionUnlockablesLookup();
            Engine.Run(1f);
            Assert.Equal(UiStateType.UNLOCKABLEPOTIONSMENU, UiStateController.Instance.Current);
            var potionItems = Object.FindObjectsOfType<PotionUnlockableNavigationBarItemModule>();
            Assert.All(potionItems.Where(i => i.Data != potion), i => Assert.Equal(PotionType.Hidden, i.Setter.PotionType));
            var card = Object.FindObjectOfType<PotionUnlockableFrameModule>().Container.GetComponentInChildren<PotionUnlockableDetailsModule>();
            Assert.Equal(potion.Description, card.Description.text);
            pad.Press(InputControlType.Action2);
            Engine.Run(1f);
            Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
        }
        finally
        {
            InputManager.DetachDevice(pad);
        }
    }

    [Fact]
    public void HudCountsTheFloorAndShowsAnIconForADrunkPotionsBuff()
    {
        Scene.BootToPlaying();
        // ResetFloor moves the run to a new floor. Once the plunge onto it has ended, the floor
        // counter text and FloorController must both read 2.
        Singleton<MasterGameStateController>.Instance.ResetFloor();
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging(), 10f));
        Assert.Equal("2", Object.FindObjectOfType<FloorCounterUi>().CountText.text);
        Assert.Equal(2, Singleton<FloorController>.Instance.CurrentFloor.Number);

        var strength = PotionType.Strength.GetAsset();
        // Applying the Strength potion's effect directly must produce exactly one buff icon entry,
        // and that entry shows the sprite from the potion's buff metadata. Single throws if there
        // is any other count.
        Singleton<PotionStore>.Instance.ApplyPotionEffect(strength);
        Engine.Run(0.2f);
        var icon = Object.FindObjectOfType<BuffIconModule>().IconEntries.Single();
        Assert.Same(strength.BuffMetadata.IconData.BuffIconSprite, icon.Icon.sprite);
    }

    [Fact]
    public void HudShowsHealthAndArmourAndARevealedPotionRaisesANotification()
    {
        Scene.BootToPlaying();
        var hud = Object.FindObjectOfType<PlayingUiCanvas>();
        var bar = Object.FindObjectOfType<PlayerHeathBarModule>();
        Assert.Equal(GameInfo.Player.HealthCtrl.HealthPoints.value.ToString(), bar.HealthNumberText.text);

        // An armour pickup's message lights the first shield.
        MessageController.SendMessage("GiveArmor", new object[] { GameInfo.Player, 1 });
        Engine.Run(0.2f);
        // Armour modules light through the Enabled animator flag: with one armour point, module 0
        // is on and module 1 is off.
        Assert.True(bar.ArmorPoints.ArmorModules[0].Animator.GetBool("Enabled"));
        Assert.False(bar.ArmorPoints.ArmorModules[1].Animator.GetBool("Enabled"));

        // Picks a potion that is neither revealed nor the Hidden placeholder. First throws if
        // every potion is already revealed at boot. Revealing it must raise exactly one
        // notification that carries the potion's outer UI sprite.
        var potion = Singleton<PotionStore>.Instance.PotionAssets.First(p => !p.Type.IsRevealed() && p.Type != PotionType.Hidden);
        Singleton<PotionStore>.Instance.RevealPotion(potion.Type);
        Engine.Run(0.5f);
        var item = Object.FindObjectsOfType<PotionNotificationModule>().Single();
        Assert.Equal(potion.UiOuter, item.Setting.Outer.sprite);
    }

    [Fact]
    public void TheNotificationCentreShowsACharacterUnlockAGainedPerkAndACellblockUnlock()
    {
        Scene.BootToPlaying();
        var progress = Singleton<ProgressController>.Instance;
        var avatar = Singleton<ActorFactory>.Instance.PlayerAvatars.First(a => a.Id == "billiemale");
        // The character unlock is made pending and then completed. The added perk is one outside
        // the avatar's starting perks. The cell block unlock runs as a coroutine, and its open
        // delay plus 0.1 seconds passes before the notifications are read.
        progress.Unlock(avatar.Id, UnlockableType.Character, true);
        progress.UnlockPending(avatar.Id, UnlockableType.Character);
        var perk = Singleton<PerkStore>.Instance.EnabledPerkPool.First(p => !GameInfo.Player.AvatarData.StartingPerks.Contains(p));
        Singleton<PerkStore>.Instance.Add(perk);
        progress.Unlock(CellBlockType.MadBlocks.ToString(), UnlockableType.Cellblock, true);
        progress.StartCoroutine(progress.UnlockPendingCellblocks());
        Engine.Run(progress.CellblockUnlockDelayBeforeOpen + 0.1f);

        var character = Object.FindObjectsOfType<UnlockedCharacterNotificationItemModule>().Single();
        Assert.Equal(avatar.AvatarName, character.CharacterNameText.text);
        Assert.Same(avatar.HappyPortrait, character.PoritraitImage.sprite);
        var gained = Object.FindObjectsOfType<PerkNotificationModule>().Single();
        Assert.Equal(perk.PerkName, gained.PerkNameText.text);
        Assert.Same(perk.PerkImage, gained.PerkImage.sprite);
        // The cell block notification is matched by the localized prefix text looked up through
        // the text controller, not by a literal, so the check holds in any language.
        Assert.Contains(Object.FindObjectsOfType<CellblockNotificationItemModule>(),
            n => n.PrefixText.text == localization.PlungeTextController.Instance.GetOther("notification.unlocked").text);
    }
}
