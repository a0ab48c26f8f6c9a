/*
 * Perks: choosing one at the vendor, the perks' effects, depositing one and withdrawing it in the
 * next run, and the rules they rest on (the three-perk limit, the vendor's draw, a perk's trigger
 * condition).
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PerkTests
{
    /// <summary>
    /// Read on every access instead of cached, so each test reaches the store of its own boot.
    /// </summary>
    static PerkStore Store => Singleton<PerkStore>.Instance;

    /// <summary>
    /// Searches the whole pool, including perks that are disabled. First throws when no perk has
    /// the id.
    /// </summary>
    static PerkData Perk(string id) => Store.PerkPool.First(p => p.Id == id);

    /// <summary>
    /// Places the prop on a free tile next to the player, as ActorFactory places one, and hits it
    /// with the returned key.
    /// </summary>
    static KeyCode PlaceAndHit(GameObject prefab)
    {
        // The cast throws if the player does not occupy a TileBase.
        var playerTile = (TileBase)GameInfo.Player.DominateSpace;
        // Tries the moves in Scene.Moves order and uses the first lane tile that has no occupants.
        // The prop is initialized on that tile, and pressing the key toward it makes the player
        // hit it. Assert.Fail throws, so the return after it is never reached.
        foreach (var (key, direction) in Scene.Moves)
        {
            var tile = playerTile.GetTileInLane(direction);
            if (tile == null || tile.OccupiedActors.Any())
                continue;
            UnityEngine.Object.Instantiate(prefab).GetComponent<ActorBase>().Initialize(tile, null);
            Engine.Run(0.5f);
            Scene.Press(key, 1f);
            return key;
        }
        Assert.Fail("no free tile next to the player");
        return KeyCode.None;
    }

    [Fact]
    public void HittingTheVendorOpensTheSelectionAndConfirmingTakesTheHighlightedPerkThenItQuips()
    {
        Scene.BootToPlaying();
        var key = PlaceAndHit(Perks.VendorPrefab.gameObject);
        Assert.Equal(MasterGameStateController.GameStates.SelectingPerk, Scene.State);
        Assert.Equal(UiStateType.PERKSELECTION, UiStateController.Instance.Current);
        // The vendor offers three perks.
        Assert.Equal(3, Store.PerkSelectionPool.Count);

        // Return confirms the entry highlighted at open, which is index 0 of PerkSelectionPool,
        // and that perk becomes the only collected one.
        Scene.Press(KeyCode.Return);
        Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
        var taken = Assert.Single(Store.CollectedPerks);
        Assert.Equal(Store.PerkSelectionPool[0], taken.Data);

        // Hit again, the vendor shows one of its quips.
        Scene.Press(key, 1f);
        var quip = Assert.Single(UnityEngine.Object.FindObjectsOfType<QuipNotificationModule>());
        Assert.NotEmpty(quip.QuipText.text);
    }

    [Fact]
    public void WithThreeCollectedPerksTheVendorCannotBeConfirmedButStartingPerksDoNotCountAndCancelLeaves()
    {
        Scene.BootToPlaying();
        // Passing true keeps thorns out of the limit: with thorns and two other perks the store is
        // not full. The fourth perk makes three collected perks besides thorns.
        Store.Add(Perk("thorns"), true);
        Store.Add(Perk("damage_boost"));
        Store.Add(Perk("guts"));
        Assert.False(Store.IsFullOnCollectedPerks());
        Store.Add(Perk("butcher"));

        PlaceAndHit(Perks.VendorPrefab.gameObject);
        Assert.Equal(MasterGameStateController.GameStates.SelectingPerk, Scene.State);
        // At the limit, Return takes nothing and the selection stays open.
        Scene.Press(KeyCode.Return);
        Assert.Equal(MasterGameStateController.GameStates.SelectingPerk, Scene.State);
        Assert.Equal(3, Store.CollectedPerks.Count);

        // The pad's cancel (Escape would also open the settings in the same frame).
        var pad = new InControl.InputDevice("Pad");
        InControl.InputManager.AttachDevice(pad);
        try
        {
            pad.Press(InControl.InputControlType.Action2);
            Engine.Run(1f);
        }
        finally
        {
            InControl.InputManager.DetachDevice(pad);
        }
        // Cancelling from a full store leaves the three collected perks as they were.
        Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
        Assert.Equal(3, Store.CollectedPerks.Count);
    }

    [Fact]
    public void TheVendorDrawsDistinctAvailablePerksThatAreNeitherHeldNorExcluded()
    {
        Scene.BootToPlaying();
        var held = Perk("damage_boost");
        // While damage_boost is held, its exclusion list must keep thorns out of every draw. The
        // draw is repeated 40 times so that many draws are checked.
        held.ExcludedFromAcquiring = new System.Collections.Generic.List<PerkData> { Perk("thorns") };
        Store.Add(held);

        for (int i = 0; i < 40; i++)
        {
            Store.InitNewPerksForSelection();
            var set = Store.PerkSelectionPool;
            Assert.Equal(3, set.Distinct().Count());
            Assert.DoesNotContain(held, set);
            Assert.DoesNotContain(Perk("thorns"), set);
            // Perks flagged PlayerPerk are never offered.
            Assert.DoesNotContain(set, p => p.PlayerPerk);
        }

        // With fewer valid perks than asked for, the set is only as long as the valid ones.
        foreach (var perk in Store.PerkPool.Where(p => p != held && p.Id != "battery"))
            perk.Enabled = false;
        Store.Init();
        Store.InitNewPerksForSelection();
        Assert.Single(Store.PerkSelectionPool);
    }

    [Fact]
    public void EveryPerkClassHasItsPerkAndActsInPlayWithoutFault()
    {
        Scene.BootToPlaying();
        // Counts the concrete PerkBase subclasses by reflection: 41 are expected, and each must be
        // a component on some pool perk's prefab.
        var perkClasses = typeof(PerkBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(PerkBase)) && !t.IsAbstract).ToList();
        Assert.Equal(41, perkClasses.Count);
        foreach (var perkClass in perkClasses)
            Assert.Contains(Store.PerkPool, p => p.PerkPrefab.GetComponent(perkClass) != null);

        // Console output goes into log while the perks act, so exceptions written there can be
        // searched afterwards. The original writer is restored in finally.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            var health = GameInfo.Player.HealthCtrl.HealthPoints.max;
            foreach (var perk in Store.PerkPool)
                Store.Add(perk);
            // Adding the whole pool must leave 41 perks active.
            Assert.Equal(41, Store.Perks.Length);
            // A stat perk: life sentence raises the player's maximum health by one.
            Assert.Equal(health + 1, GameInfo.Player.HealthCtrl.HealthPoints.max);
            // As when the player lands on a floor with the perks held.
            Store.OnFloorReached(Singleton<FloorController>.Instance.CurrentFloor);

            // One press of each move key gives movement and hit hooks a chance to fire with every
            // perk held.
            foreach (var (key, _) in Scene.Moves)
                Scene.Press(key, 1f);
            foreach (var hook in new Action[]
                     {
                         () => Store.OnFloorCleared(Singleton<FloorController>.Instance.CurrentFloor),
                         () => Store.OnPotionDrank(Singleton<PotionStore>.Instance.PotionAssets[0]),
                         () => Store.Clear(),
                     })
            {
                // Each hook runs on its own. An exception is logged with the same Exception:
                // prefix that the scan below splits on, and the next hook still runs. Clear runs
                // last, so the store must end empty.
                try { hook(); }
                catch (Exception e) { log.WriteLine("Exception: " + e); }
            }
            Engine.Run(1f);
        }
        finally
        {
            Console.SetOut(console);
        }

        // Faults thrown by a perk itself: the first frame of the trace is in a perk or the store.
        var faults = log.ToString().Split("Exception: ").Skip(1)
            .Select(e => e.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith("at ")) ?? "")
            .Where(at => perkClasses.Concat(new[] { typeof(PerkBase), typeof(PerkStore) }).Any(c => at.Contains(" " + c.Name + ".")));
        Assert.Empty(faults);
        Assert.Empty(Store.Perks);
    }

    [Fact]
    public void RecoverHealthOnComboHealsOnTheThirdHitInARowAndAMoveResetsTheCount()
    {
        Scene.BootToPlaying();
        Store.Add(Perk("recover_health_on_combo"));
        var health = GameInfo.Player.HealthCtrl.HealthPoints;
        // Worked trace: health starts at 1. Two hits and then a move without attacking reset the
        // count, and the next two hits leave health at 1. The third hit in a row raises it to 2.
        // The hit list is empty, so only the calls themselves count.
        health.value = 1;
        var hit = new System.Collections.Generic.List<IGridActor>();

        Store.OnPlayerHitActors(hit, 1);
        Store.OnPlayerHitActors(hit, 1);
        Store.OnPlayerMoveWithoutAttacking();
        Store.OnPlayerHitActors(hit, 1);
        Store.OnPlayerHitActors(hit, 1);
        Assert.Equal(1, health.value);
        Store.OnPlayerHitActors(hit, 1);
        Assert.Equal(2, health.value);
    }

    [Fact]
    public void TheRampingPerksBuildUpAgainFromTheFirstLevelOnceTheyFallBack()
    {
        Scene.BootToPlaying();
        // New target ramping: a target hit twice in a row breaks the chain, and the next new
        // targets build it up again from the first level.
        Store.Add(Perk("new_target_ramping_damage"));
        var ramping = Store.Perks.OfType<NewTargetRampingDamagePerk>().Single();
        // Five vendor actors are used as distinct hit targets. The sequence hits four new targets,
        // repeats target 3, then hits 4 and 0, and after that the modifier must read 1.
        var targets = Enumerable.Range(0, 5).Select(_ => UnityEngine.Object.Instantiate(Perks.VendorPrefab).GetComponent<ActorBase>()).ToArray<IGridActor>();
        foreach (var target in new[] { 0, 1, 2, 3, 3, 4, 0 })
            Store.OnPlayerAboutToHitActors(new System.Collections.Generic.List<IGridActor> { targets[target] }, 1);
        Assert.Equal(1, ramping.DamageModifier);

        // Impatience: once it has decayed to nothing, the next quick turns bring back its first buff.
        Store.Add(Perk("impatience"));
        var impatience = Store.Perks.OfType<ImpatiencePerk>().Single();
        // Buffed looks for an active buff built from the perk's first buff data.
        bool Buffed() => Singleton<BuffController>.Instance.ActiveBuffs.Any(b => b.Metadata == impatience.BuffData[0]);
        // Each round feeds three turns through OnNewTurn and expects the buff, then runs four
        // seconds of frames for it to decay, so the second round checks that the buff is given
        // again.
        for (int round = 0; round < 2; round++)
        {
            for (int turn = 0; turn < 3; turn++)
                impatience.OnNewTurn(turn);
            Assert.True(Buffed());
            Engine.Run(4f);
        }
    }

    [Fact]
    public void ADepositedPerkIsSavedAndWithdrawnInTheNextRun()
    {
        var save = Scene.NewSaveFolder();
        Scene.BootToPlaying(save);
        var perk = Perk("damage_boost");
        Store.Add(perk);
        var factory = Singleton<ActorFactory>.Instance;

        PlaceAndHit(factory.PerkDepositActorPrefab);
        Assert.Equal(MasterGameStateController.GameStates.DepositingPerk, Scene.State);
        Assert.Equal(UiStateType.PERKDEPOSIT, UiStateController.Instance.Current);
        Scene.Press(KeyCode.Return);
        Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
        Assert.Empty(Store.CollectedPerks);
        // The save file is found by content: the first file under the save folder that mentions
        // StoredPerks must contain the deposited perk's id.
        Assert.Contains(perk.Id, File.ReadAllText(Directory.GetFiles(save, "*", SearchOption.AllDirectories).First(f => File.ReadAllText(f).Contains("StoredPerks"))));
        // Deposited in English, withdrawn in Spanish.
        MasterGameStateController.Instance.StartLanguageSelection();
        // Spanish is selected before the reboot, so the perk must come back by its stored id even
        // though its display name is now the Spanish one asserted below.
        MasterGameStateController.Instance.SelectLanguage(Singleton<localization.PlungeTextController>.Instance.Languages.First(l => l.Language == "es"));

        Scene.Boot(save);
        for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
            Scene.Press(KeyCode.Return);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));
        Assert.Equal("Daño Extra", Perk("damage_boost").PerkName);
        Assert.Empty(Store.CollectedPerks);

        PlaceAndHit(Singleton<ActorFactory>.Instance.PerkWithdrawlActorPrefab);
        Assert.Equal(MasterGameStateController.GameStates.WithdrawingPerk, Scene.State);
        Scene.Press(KeyCode.Return);
        Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
        Assert.Equal(Perk("damage_boost"), Assert.Single(Store.CollectedPerks).Data);
        // Withdrawing the perk also empties the stored perks.
        Assert.Empty(Singleton<ProgressController>.Instance.GetStoredPerks());
    }
}
