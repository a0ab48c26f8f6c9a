/*
 * Exercises the player on a booted floor: moves by key and pad, attacks, damage and armour,
 * pickups, traps, the exit, books and the prisoner. Most tests start from BootToEmptyFloor, which
 * also stores the boot result in the static _scene field that helpers such as PickUpPotion read.
 * OpenDiagonal then picks a move key whose next tile is open, and Place or ActorFactory puts an
 * actor there, so pressing that key makes the player act on it. Helpers run frames after each
 * change before anything is asserted. PState reads the player's private state machine to wait for
 * Idle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayerTests
{
    readonly ITestOutputHelper _out;

    public PlayerTests(ITestOutputHelper output)
    {
        _out = output;
    }

    static GridPlayerController Player => GameInfo.Player;

    /// <summary>
    /// The explicit cast throws if the player occupies something other than a TileBase.
    /// </summary>
    static TileBase PlayerTile => (TileBase)Player.DominateSpace;

    /// <summary>Boots to floor 1, takes its enemies and plates off and its traps down, so that each test places what it needs.</summary>
    static BootScene BootToEmptyFloor()
    {
        // The result goes into _scene too, so that static helpers can read the boot data.
        var scene = _scene = Scene.BootToPlaying();
        foreach (var enemy in FloorInfo.Current.Enemies)
        {
            ((TileBase)enemy.DominateSpace)?.Leave(enemy, false);
            Object.Destroy(enemy.gameObject);
        }
        // Each trap is toggled once, and pressure plates become normal tiles, so that stepping
        // around cannot switch traps.
        foreach (var tile in FloorInfo.Current.GetComponentsInChildren<TileBase>())
        {
            if (tile is Trap trap)
                trap.ToggleTrap();
            else if (tile is PressurePlateTile)
                Retile(tile, new TileSeedInfo { Type = TileSeedType.NORMAL });
        }
        Engine.Run(0.5f);
        return scene;
    }

    /// <summary>A diagonal whose next tile the player can move into.</summary>
    static (KeyCode key, Direction direction, TileBase tile) OpenDiagonal(System.Func<TileBase, bool> fits = null)
    {
        // Moves are tried in Scene.Moves order, so the same floor always yields the same key. fits
        // adds a condition on the tile, and null accepts any tile the player can move into. The
        // return after Assert.Fail is never reached.
        foreach (var (key, direction) in Scene.Moves)
        {
            var tile = PlayerTile.GetTileInLane(direction);
            if (tile != null && tile.CanMoveInto(direction, false) && (fits == null || fits(tile)))
                return (key, direction, tile);
        }
        Assert.Fail("the player has no open diagonal");
        return default;
    }

    /// <summary>Puts a prefab's actor on the tile through the game's own factory.</summary>
    static ActorBase Place(PlacedObjectType type, TileBase tile)
    {
        // The actor is spawned through the game's factory and given 0.2 seconds of frames to
        // settle before it is used.
        var actor = Singleton<ActorFactory>.Instance.Spawn(type, tile);
        Engine.Run(0.2f);
        return actor;
    }

    static void PickUpPotion()
    {
        var (key, direction, tile) = OpenDiagonal();
        // Spawns the scene's first potion type on the open tile, so that pressing toward the tile
        // walks onto the potion.
        Singleton<ActorFactory>.Instance.SpawnPotionPickup(_scene.Data.Potions[0].Type, tile);
        Engine.Run(0.2f);
        Scene.Press(key);
    }

    static void Hurt(int amount)
    {
        // The damage coroutine starts on the game's helper and gets 1.5 seconds of frames, so the
        // hit has played out before health is read.
        GameInfo.StartChildCoroutine(Player.ApplyDamage(amount, null));
        Engine.Run(1.5f);
    }

    [Fact]
    public void EachDiagonalKeyAndThePadMoveThePlayerAlongItsLane()
    {
        BootToEmptyFloor();
        foreach (var (key, direction) in Scene.Moves)
        {
            var start = PlayerTile;
            var next = start.GetTileInLane(direction);
            if (next == null || !next.CanMoveInto(direction, false))
                continue;
            Scene.Press(key);
            // One press can carry the player more than one tile along the lane, so any of the next
            // 20 lane tiles counts as a move.
            Assert.Contains(PlayerTile, Enumerable.Range(1, 20).Select(i => start.GetTileInLane(direction, i)));
        }

        var pad = new InControl.InputDevice("Pad");
        InControl.InputManager.AttachDevice(pad);
        try
        {
            var from = PlayerTile;
            var (padKey, padDirection) = Scene.Moves.First(d => from.GetTileInLane(d.direction) is TileBase t && t.CanMoveInto(d.direction, false));
            var dpad = new Dictionary<Direction, InControl.InputControlType>
            {
                { Direction.NorthWest, InControl.InputControlType.DPadUp }, { Direction.SouthEast, InControl.InputControlType.DPadDown },
                { Direction.SouthWest, InControl.InputControlType.DPadLeft }, { Direction.NorthEast, InControl.InputControlType.DPadRight },
            };
            // The d-pad lookup throws if the chosen move's direction is not one of the four mapped
            // diagonals.
            pad.Press(dpad[padDirection]);
            Engine.Run(2f);
            Assert.NotEqual(from, PlayerTile);
        }
        finally
        {
            InControl.InputManager.DetachDevice(pad);
        }
    }

    [Fact]
    public void SlideAttackKillsTheEnemyInTheLaneAndTheSaveCountsTheKill()
    {
        var save = Scene.NewSaveFolder();
        _scene = Scene.BootToPlaying(save);
        // The enemies are removed here without BootToEmptyFloor, so traps and plates keep their
        // boot state.
        foreach (var e in FloorInfo.Current.Enemies)
        {
            ((TileBase)e.DominateSpace)?.Leave(e, false);
            Object.Destroy(e.gameObject);
        }
        Engine.Run(0.5f);
        var (key, direction, tile) = OpenDiagonal();
        var start = PlayerTile;
        var enemy = ActorFactory.SpawnActor(_scene.Data.EnemyTypes[EnemyType.Alpha], tile);
        Engine.Run(0.5f);
        Scene.Press(key);
        // Hitting the enemy leaves the player on its start tile. The enemy is either destroyed,
        // which Unity's == null reports, or dying. The kill is counted at once and must still read
        // 1 after SaveProgress and a reboot on the same folder.
        Assert.Equal(start, PlayerTile);
        Assert.True(enemy == null || enemy.IsDieing());
        Assert.Equal(1, Singleton<ProgressController>.Instance.GetStat<_DataPersistance.Plunge.EnemyKillsStat>().Count);

        Singleton<ProgressController>.Instance.SaveProgress();
        Scene.Boot(save);
        Assert.Equal(1, Singleton<ProgressController>.Instance.GetStat<_DataPersistance.Plunge.EnemyKillsStat>().Count);
    }

    /// <summary>
    /// Set by BootToEmptyFloor and by the slide attack test. Helpers that read potion types or
    /// enemy types from it must run after one of those boots.
    /// </summary>
    static BootScene _scene;

    [Fact]
    public void AShieldSlidBackByABlowOnItsShieldBouncesWithItsNewTileWhenAHitOnThePlayerShakesTheFloor()
    {
        BootToEmptyFloor();
        // Picks a move with two open tiles in a row, so the Shield on the first tile has room to
        // be pushed onto the second.
        var (key, direction) = Scene.Moves.First(m => PlayerTile.GetTileInLane(m.direction) is TileBase t && t.CanMoveInto(m.direction, false)
            && t.GetTileInLane(m.direction) is TileBase behind && behind.CanMoveInto(m.direction, false));
        var tile = PlayerTile.GetTileInLane(direction);
        var shield = ActorFactory.SpawnActor(_scene.Data.EnemyTypes[EnemyType.Shield], tile);
        // Facing back toward the player, so the player's blow lands on its shield, and the blow
        // must slide it one tile further down the lane.
        shield.FacingDirection = direction.Back();
        Engine.Run(0.5f);
        Scene.Press(key);
        Assert.Equal(tile.GetTileInLane(direction), shield.DominateSpace);

        // The hit's shockwave bounces the tiles around the player down and back; the Shield rides its tile.
        var restY = shield.transform.position.y;
        GameInfo.StartChildCoroutine(Player.ApplyDamage(1, null));
        Assert.True(Scene.RunUntil(() => shield.transform.position.y < restY - 0.5f, 3f), $"the Shield stayed at y {shield.transform.position.y}");
    }

    [Fact]
    public void AKilledEnemyDropsTheItemItCarries()
    {
        BootToEmptyFloor();
        var (key, direction, tile) = OpenDiagonal();
        var enemy = ActorFactory.SpawnActor(_scene.Data.EnemyTypes[EnemyType.Alpha], tile);
        // A health pickup's inventory asset goes into the enemy's inventory. No health pickup
        // exists before the kill, and three seconds after it exactly one must stand on a tile.
        var item = Object.Instantiate(Singleton<ActorFactory>.Instance.GetPickupData(PickupItemType.Health).InventoryAsset);
        enemy.Inventory.Add(item.GetComponent<InventoryItem>());
        Engine.Run(0.5f);
        Assert.Empty(Object.FindObjectsOfType<HealthRecoveryPickup>());
        Scene.Press(key, 3f);
        var pickup = Assert.Single(Object.FindObjectsOfType<HealthRecoveryPickup>());
        Assert.NotNull(pickup.DominateSpace);
    }

    [Fact]
    public void ArmourTakesTheHitFirstThenHealthAndAnExtraLifeRevivesOnce()
    {
        BootToEmptyFloor();
        var health = Player.HealthCtrl;
        // Worked trace with one armour point and one extra life. The first hit takes armour to 0
        // and leaves health as it was. After a move, the second hit costs one health. A hit of 99
        // uses the extra life: the player returns to Idle with health above 0 and no lives left.
        // The next hit of 99 ends the run in PostGameLose.
        health.ArmorPoints.value = 1;
        Player.CheatDeathChances = 1;
        var hp = health.HealthPoints.value;

        Hurt(1);
        Assert.Equal(0, health.ArmorPoints.value);
        Assert.Equal(hp, health.HealthPoints.value);
        Scene.Press(OpenDiagonal().key);
        Hurt(1);
        Assert.Equal(hp - 1, health.HealthPoints.value);

        Scene.Press(OpenDiagonal().key);
        Hurt(99);
        Assert.True(Scene.RunUntil(() => PState() == "Idle", 15f), PState());
        Assert.Equal(0, Player.CheatDeathChances);
        Assert.True(health.HealthPoints.value > 0);

        Scene.Press(OpenDiagonal().key);
        Hurt(99);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.PostGameLose, 30f));
    }

    [Fact]
    public void ABrokenTileDropsThePlayerOntoANearbyTileWithDamage()
    {
        BootToEmptyFloor();
        var start = PlayerTile;
        var hp = Player.HealthCtrl.HealthPoints.value;
        start.Break();
        // Breaking the player's own tile must, within ten seconds, land the player in Idle on a
        // different tile that is not broken, with less health than before.
        Assert.True(Scene.RunUntil(() => PlayerTile != start && PState() == "Idle", 10f));
        Assert.False(PlayerTile.Broken);
        Assert.True(Player.HealthCtrl.HealthPoints.value < hp);
    }

    [Fact]
    public void EndingAMoveStartsANewTurn()
    {
        var scene = BootToEmptyFloor();
        var turns = Singleton<TurnController>.Instance;
        var turn = turns.turnNumber;
        var (key, direction, tile) = OpenDiagonal();
        Scene.Press(key);
        // One move advances turnNumber by exactly one.
        Assert.Equal(turn + 1, turns.turnNumber);
    }

    [Fact]
    public void PickupsHealArmourGiveAPotionAndAnExtraLife()
    {
        BootToEmptyFloor();
        var health = Player.HealthCtrl;
        // The player is hurt first so that the health pickup can heal: hp is read after the hit,
        // and the pickup must bring it to hp + 1. The armour check of exactly 1 implies the player
        // had no armour before the pickup.
        Hurt(1);
        var hp = health.HealthPoints.value;
        var lives = Player.CheatDeathChances;

        foreach (var type in new[] { PlacedObjectType.HealthRecovery_Pickup, PlacedObjectType.Armor_Pickup })
        {
            var (key, direction, tile) = OpenDiagonal();
            Place(type, tile);
            Scene.Press(key);
        }
        PickUpPotion();
        Assert.Equal(hp + 1, health.HealthPoints.value);
        Assert.Equal(1, health.ArmorPoints.value);
        Assert.NotNull(Singleton<PotionStore>.Instance.HeldPotion);

        var (k, d, t) = OpenDiagonal();
        // The extra-life pickup is spawned by a coroutine and given one second of frames before
        // the player steps onto it.
        GameInfo.StartChildCoroutine(Singleton<ActorFactory>.Instance.SpawnPickup(PickupItemType.CheatDeath, t, t.StandPosition));
        Engine.Run(1f);
        Scene.Press(k);
        Assert.Equal(lives + 1, Player.CheatDeathChances);
    }

    [Fact]
    public void TheExitOpensOnceTheKeyIsTakenAndLeavingClearsTheFloor()
    {
        BootToEmptyFloor();
        var exit = (TrapDoorExitTile)FloorInfo.Current.ExitTile;
        var key = Object.FindObjectsOfType<KeyPickup>().Single();
        Assert.False(exit.IsUnlocked());
        var (k, d, t) = OpenDiagonal();
        // The floor's single key is moved onto the open tile and picked up by stepping on it.
        // Within ten seconds the exit must report unlocked, with its glow effect playing.
        key.DominateSpace.Leave(key, false);
        key.Enter(t);
        Scene.Press(k);
        Assert.True(Scene.RunUntil(() => exit.IsUnlocked() && exit.OpenTrapDownGlowEffect.isPlaying, 10f));

        // Finds a move whose tile on the near side of the exit is free, teleports the player
        // there, and presses toward the exit. Floor 2 must become current within 30 seconds.
        var (toExit, beside) = Scene.Moves.Select(x => (x, exit.GetTileInLane(x.direction.Back())))
            .First(x => x.Item2 != null && x.Item2.CanMoveInto(Direction.None, false));
        Player.StartCoroutine(Player.TeleportMove(beside, toExit.direction, true));
        Engine.Run(4f);
        Assert.Equal(beside, PlayerTile);
        Scene.Press(toExit.key);
        Assert.True(Scene.RunUntil(() => FloorInfo.Current != null && FloorInfo.Current.Number == 2, 30f));
    }

    static TileBase Retile(TileBase tile, TrapTileType type, bool active)
    {
        // Builds a trap seed with the given type and starting state. Every trap made here shares
        // the switch id switch.
        return Retile(tile, new TileSeedInfo
        {
            Type = TileSeedType.TRAP,
            TrapArguments = new TrapSeedInfo { TrapType = type, SwitchTagId = "switch", StartingState = active },
        });
    }

    static TileBase Retile(TileBase tile, TileSeedInfo seed)
    {
        // Destroys the old tile object, sets a tile built from the seed, with the engine's
        // defaults filled in, on the same cell, and returns the cell's new tile so that callers
        // hold the replacement and not the destroyed object.
        var cell = tile.Cell;
        Object.Destroy(tile.gameObject);
        cell.SetTile(Engine.FillSerializedDefaults(seed));
        Engine.Run(0.2f);
        return cell.Tile;
    }

    [Fact]
    public void EachTrapTypeGetsItsScriptAndAnActiveSpikeTrapHurtsThePlayer()
    {
        BootToEmptyFloor();
        var (key, direction, tile) = OpenDiagonal();
        // Each retile replaces the tile in front of the player and must yield the matching trap
        // script. The active blocker makes that tile impassable.
        Assert.IsType<BlockerTrap>(Retile(tile, TrapTileType.BlockerToggle, true));
        Assert.False(PlayerTile.GetTileInLane(direction).CanMoveInto(direction, false));
        Assert.IsType<StatusTrap>(Retile(PlayerTile.GetTileInLane(direction), TrapTileType.GasTrap, true));
        Assert.IsType<BreakawayTrap>(Retile(PlayerTile.GetTileInLane(direction), TrapTileType.Breakaway, true));
        var spike = Retile(PlayerTile.GetTileInLane(direction), TrapTileType.SpikeToggle, true);
        Assert.IsType<DamageTrap>(spike);

        // The last trap placed is an active spike trap, so stepping onto it costs exactly one
        // health.
        var hp = Player.HealthCtrl.HealthPoints.value;
        Scene.Press(key);
        Assert.Equal(spike, PlayerTile);
        Assert.Equal(hp - 1, Player.HealthCtrl.HealthPoints.value);
    }

    [Fact]
    public void TheScenesRoomsHoldEachTrapAndAPlateTogglesTheTrapsOfItsSwitch()
    {
        var scene = BootToEmptyFloor();
        var kinds = new HashSet<System.Type>();
        var number = 10;
        // Builds one floor from the first pairing of each distinct floor plan that has a switch
        // tile, numbered from 10 upward. The trap classes found across those floors, sorted by
        // name, must be exactly these four.
        foreach (var pairing in scene.Data.FloorPairings.Where(p => p.FloorPlan.TileData.Any(t => t.Type == TileSeedType.SWITCH)).GroupBy(p => p.FloorPlan).Select(g => g.First()))
        {
            GameInfo.StartChildCoroutine(Singleton<FloorController>.Instance.CreateFloor(number++, pairing));
            Engine.Run(2f);
            kinds.UnionWith(Singleton<FloorController>.Instance.NewFloor.GetComponentsInChildren<Trap>().Select(t => t.GetType()));
        }
        Assert.Equal(new[] { typeof(BlockerTrap), typeof(BreakawayTrap), typeof(DamageTrap), typeof(StatusTrap) }, kinds.OrderBy(t => t.Name));

        // The last floor built: stepping on its plate toggles the traps of its switch id, all up at the start.
        var plate = Singleton<FloorController>.Instance.NewFloor.GetComponentInChildren<PressurePlateTile>();
        // Only traps in the plate's own grid that share its switch id are checked. None may still
        // be active once the player is teleported onto the plate.
        var switched = plate.GetComponentInParent<Grid>().GetComponentsInChildren<Trap>().Where(t => t.SwitchId == plate.SwitchId).ToList();
        Assert.NotEmpty(switched);
        Assert.All(switched, t => Assert.True(t.IsActive()));
        Player.StartCoroutine(Player.TeleportMove(plate, Direction.SouthEast, true));
        Engine.Run(4f);
        Assert.Equal(plate, PlayerTile);
        Assert.All(switched, t => Assert.False(t.IsActive()));
    }

    [Fact]
    public void SpaceDrinksTheHeldPotion()
    {
        BootToEmptyFloor();
        PickUpPotion();
        var potion = Singleton<PotionStore>.Instance.HeldPotion;
        Assert.NotNull(potion);
        // Space drinks the held potion. Four seconds later the store's last used potion must be
        // that one.
        Scene.Press(KeyCode.Space, 4f);
        Assert.Equal(potion, Singleton<PotionStore>.Instance.LastPotionUsed);
    }

    [Fact]
    public void HittingTheCagedPrisonerCompletesAPendingCharacterUnlock()
    {
        BootToEmptyFloor();
        var progress = Singleton<ProgressController>.Instance;
        // Unlocking with true leaves a pending character unlock. Hitting the prisoner must clear
        // it and list the character among the full unlocks.
        progress.Unlock("billiemale", UnlockableType.Character, true);
        var (key, direction, tile) = OpenDiagonal();
        var prisoner = Place(PlacedObjectType.CagedPrisoner, tile);
        Assert.NotNull(prisoner);
        Scene.Press(key);
        Assert.Null(progress.GetPendingUnlock(UnlockableType.Character, "billiemale"));
        Assert.Contains(progress.GetFullUnlocks(UnlockableType.Character), s => s.Id == "billiemale");
    }

    [Fact]
    public void HittingTheBooksAndTheStatueOpensTheirMenusAndEscapeClosesThem()
    {
        BootToEmptyFloor();
        var progress = Singleton<ProgressController>.Instance;
        // Three used potions and three received perks give the books content, and the leaderboard
        // flag is set for the statue. bookSide is the direction to the left of the perk book's
        // spawn direction.
        foreach (var potion in _scene.Data.Potions.Take(3))
            progress.OnPotionUsed(potion);
        foreach (var perk in Singleton<PerkStore>.Instance.PerkPool.Take(3))
            progress.OnPerkRecieved(perk);
        progress.LeaderBoardEnabled = true;
        var bookSide = Singleton<ActorFactory>.Instance.PerkLookupActorPrefab.GetComponent<PerkUnlockableActor>().SpawnDirection.Left();

        foreach (var (type, state) in new[]
        {
            (PlacedObjectType.PotionLookup, MasterGameStateController.GameStates.PotionUnlockableMenu),
            (PlacedObjectType.PerkLookup, MasterGameStateController.GameStates.PerkUnlockablesMenu),
            (PlacedObjectType.StreakLeaderboard, MasterGameStateController.GameStates.StreakLeaderboard),
        })
        {
            // The perk book also stands on the tile to the left of its spawn direction: stand where that tile is free.
            System.Func<TileBase, TileBase, bool> fits = (t, from) => type != PlacedObjectType.PerkLookup
                || t.GetTileInLane(bookSide) is TileBase side && side != from && side.CanMoveInto(Direction.None, false);
            // stand is any free tile with an open neighbour that fits. For the perk book, fits
            // also needs that neighbour's left-side tile to be free and different from the
            // standing tile.
            var stand = Object.FindObjectsOfType<TileBase>().First(t => t.CanMoveInto(Direction.None, false)
                && Scene.Moves.Any(d => t.GetTileInLane(d.direction) is TileBase n && n.CanMoveInto(d.direction, false) && fits(n, t)));
            Player.StartCoroutine(Player.TeleportMove(stand, Direction.SouthEast, true));
            Engine.Run(4f);
            var (key, direction, tile) = OpenDiagonal(t => fits(t, PlayerTile));
            var actor = Place(type, tile);
            Scene.Press(key);
            Assert.Equal(state, Scene.State);
            Scene.Press(KeyCode.Escape);
            Assert.NotEqual(state, Scene.State);
            // Escape leaving a book also reaches the play state's settings check in the same frame.
            for (int i = 0; i < 3 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
                Scene.Press(KeyCode.Escape);
            Assert.Equal(MasterGameStateController.GameStates.Playing, Scene.State);
            // Each actor leaves its tiles and is destroyed before the next one is placed, so later
            // searches find the tiles free.
            actor.LeaveAll(false);
            Object.Destroy(actor.gameObject);
            Engine.Run(0.2f);
        }
    }

    /// <summary>
    /// Reads the private _StateCtrl field by reflection and returns the name of the current state,
    /// which the tests compare with Idle. GetValue throws if the field is not found, because
    /// GetField then returns null.
    /// </summary>
    static string PState() => ((MonsterLove.StateMachine.StateMachine<GridPlayerController.PlayerStates>)typeof(GridPlayerController).GetField("_StateCtrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Player)).State.ToString();
}
