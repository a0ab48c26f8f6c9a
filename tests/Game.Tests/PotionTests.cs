/*
 * Potions: a picked-up potion drunk with Space, the status duration rules and the session's potion pool.
 */
using System.Linq;
using Scripts.Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots its own scene and drives the game with simulated key presses and Engine.Run, so
/// every assertion reads state only after game time has advanced.
/// </summary>
public class PotionTests
{
    [Fact]
    public void PickedUpPotionIsDrunkWithSpaceRevealedAndItsStatusEndsAfterItsTurns()
    {
        Scene.BootToPlaying();
        var store = Singleton<PotionStore>.Instance;
        var player = GameInfo.Player;
        var start = (TileBase)player.DominateSpace;
        // Picks the first move whose neighbour tile exists and can be entered, so the press really
        // steps the player onto the tile where the pickup is spawned; a blocked direction would
        // leave the pickup untouched.
        var move = Scene.Moves.First(m => start.GetTileInLane(m.direction) != null && start.GetTileInLane(m.direction).CanMoveInto(m.direction, false));
        // The opposite move lets the loop below shuttle between the two tiles, so every press is a
        // real move and so a turn.
        var back = Scene.Moves.First(m => m.direction == move.direction.Back());
        Singleton<ActorFactory>.Instance.SpawnPotionPickup(PotionType.Strength, start.GetTileInLane(move.direction));
        // Half a second of game time lets the spawned pickup settle on its tile before the player
        // steps onto it.
        Engine.Run(0.5f);

        Scene.Press(move.key);
        Assert.Equal(PotionType.Strength, store.HeldPotion.Type);
        // Picking the potion up does not reveal its type; the potion label reads UNKNOWN until it
        // is drunk.
        Assert.False(PotionType.Strength.IsRevealed());
        Assert.Equal("UNKNOWN", Object.FindObjectOfType<PotionModule>().PotionLabelText.text);

        // Space drinks the held potion: the store's hand empties, the type becomes revealed and
        // the status lands on the player.
        Scene.Press(KeyCode.Space);
        Assert.Null(store.HeldPotion);
        Assert.True(PotionType.Strength.IsRevealed());
        Assert.True(player.HasActorStatus<StrengthPotionStatus>());

        // Strength lasts five turns; each move is a turn.
        for (int i = 0; i < 5; i++)
            Scene.Press(i % 2 == 0 ? back.key : move.key, 1f);
        // The presses go back, move, back, move, back, each waiting one second, which ends the
        // Strength status.
        Assert.False(player.HasActorStatus<StrengthPotionStatus>());
    }

    [Fact]
    public void TurnStatusesEndWithTheirTurnsFloorStatusesAtTheNextFloorAndForeverOnesStay()
    {
        Scene.BootToPlaying();
        var store = Singleton<PotionStore>.Instance;
        var player = GameInfo.Player;
        var turns = PotionType.Strength.GetAsset();
        // Shortening Strength to two turns makes the loop below end it after exactly two NewTurn
        // calls.
        turns.DurationAmount = 2;
        var floor = PotionType.Blind.GetAsset();
        // Blind is checked rather than set, so this test relies on its asset lasting one floor.
        Assert.Equal(StatusDurationType.Floor, floor.DurationType);
        var forever = PotionType.LongRange.GetAsset();
        // LongRange is forced to Forever so it has to survive the floor change below.
        forever.DurationType = StatusDurationType.Forever;
        foreach (var potion in new[] { turns, floor, forever })
            store.ApplyPotionEffect(potion);
        Engine.Run(0.2f);

        for (int i = 0; i < 2; i++)
        {
            Assert.True(player.HasActorStatus<StrengthPotionStatus>());
            var turnController = Singleton<TurnController>.Instance;
            // NewTurn is a coroutine, so it is started on the controller and the 0.2 s run lets it
            // finish; Strength is still present at the top of both iterations and gone after the
            // second.
            turnController.StartCoroutine(turnController.NewTurn());
            Engine.Run(0.2f);
        }
        Assert.False(player.HasActorStatus<StrengthPotionStatus>());
        // Blind counts floors, not turns, so two turn ticks leave it in place.
        Assert.True(player.HasActorStatus<BlindPotionStatus>());

        var firstFloor = Singleton<FloorController>.Instance.CurrentFloor;
        // The development build's Shift+1 (next floor).
        Singleton<DebugController>.Instance.NextFloor();
        // Waiting for a different floor, the Playing state and the end of the plunge makes sure
        // the transition has finished before the statuses are read.
        Assert.True(Scene.RunUntil(() => Singleton<FloorController>.Instance.CurrentFloor != firstFloor
            && Scene.State == MasterGameStateController.GameStates.Playing && !player.IsPlunging()));
        Assert.False(player.HasActorStatus<BlindPotionStatus>());
        Assert.True(player.HasActorStatus<LongRangePotionStatus>());
    }

    [Fact]
    public void SessionPoolTakesOneUnlockedPotionPerCategoryAndRandomPickupsComeFromIt()
    {
        // Booting without entering play lets the unlock defaults be changed before the session
        // pool is built.
        Scene.Boot();
        var store = Singleton<PotionStore>.Instance;
        // These five are the only potions unlocked by default, and the pool is compared to them
        // exactly.
        var kept = new[] { PotionType.Strength, PotionType.Armor, PotionType.Healing, PotionType.Float, PotionType.Poison };
        foreach (var potion in store.PotionAssets)
            potion.UnlockedByDefault = kept.Contains(potion.Type);
        // Erasing the save leaves only the default unlocks.
        Singleton<ProgressController>.Instance.ResetProgress();
        // Up to six Return presses step through the menus, stopping as soon as Playing is reached.
        for (int i = 0; i < 6 && Scene.State != MasterGameStateController.GameStates.Playing; i++)
            Scene.Press(KeyCode.Return);
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing && !GameInfo.Player.IsPlunging()));

        // Both sides are sorted so only membership counts, not pool order; a duplicate in the pool
        // would still fail the comparison.
        Assert.Equal(kept.OrderBy(t => t), store.SessionPotionPool.Select(p => p.Type).OrderBy(t => t));

        var tile = Singleton<FloorController>.Instance.CurrentFloor.Tiles.First(t => t.CanMoveInto(Direction.None, true));
        // A generic Potion_Pickup leaves the type to the game, which has to draw it from the
        // session pool.
        var pickup = (PotionPickup)Singleton<ActorFactory>.Instance.Spawn(PlacedObjectType.Potion_Pickup, tile);
        Assert.Contains(pickup.Type, kept);
    }

    [Fact]
    public void PoisonGasHurtsTheDrinkerUnlessRasputinsRemedyIgnoresNegativePotions()
    {
        // Runs twice with a fresh boot each pass: without the perk health drops by one, with the
        // rasputins_remedy perk it stays, while the gas appears in both passes.
        foreach (var remedy in new[] { false, true })
        {
            var scene = Scene.BootToPlaying();
            if (remedy)
                Singleton<PerkStore>.Instance.Add(scene.Data.Perks.First(p => p.Id == "rasputins_remedy"));
            var health = GameInfo.Player.HealthCtrl.HealthPoints;
            var before = health.value;

            // GivePotion puts the potion straight in hand, so Space drinks it without any pickup.
            Singleton<PotionStore>.Instance.GivePotion(PotionType.Poison.GetAsset());
            Scene.Press(KeyCode.Space);

            // The gas lands on the drinker's own tile in both passes; the perk stops only the
            // damage.
            Assert.True(((TileBase)GameInfo.Player.DominateSpace).HasTileStatus<PoisonGasTileStatus>());
            Assert.Equal(remedy ? before : before - 1, health.value);
        }
    }

    [Fact]
    public void DarkFlameBurnsWhoeverStandsInItAndAPortalSendsTheSteppingPlayerToItsPair()
    {
        Scene.BootToPlaying();
        var player = GameInfo.Player;
        var start = (TileBase)player.DominateSpace;
        var health = player.HealthCtrl.HealthPoints;
        var before = health.value;
        // Dark Flame with a Turns duration of 3 and no source object is put under the player;
        // after one second the player has lost two health and the flame is gone.
        start.ApplyTileStatus<DarkFlameTileStatus>(null, StatusDurationType.Turns, 3);
        Engine.Run(1f);
        Assert.Equal(before - 2, health.value);
        Assert.False(start.HasTileStatus<DarkFlameTileStatus>());

        var move = Scene.Moves.First(m => start.GetTileInLane(m.direction) != null && start.GetTileInLane(m.direction).CanMoveInto(m.direction, false));
        var entry = start.GetTileInLane(move.direction);
        // The exit is some other free tile distinct from start and entry, so arriving there can
        // only come from the portal.
        var exit = Singleton<FloorController>.Instance.CurrentFloor.Tiles
            .First(t => t != start && t != entry && t.CanMoveInto(Direction.None, true));
        foreach (var tile in new[] { entry, exit })
            tile.ApplyTileStatus<PortalTileStatus>(tile.gameObject, StatusDurationType.Forever, 1,
                new TileStatusSeedInfo { TileStatusType = TileStatusTypes.Portal, StatusId = "pair" });
        Engine.Run(0.5f);

        // Three seconds cover the step and the teleport; the player ends on exit rather than on
        // entry.
        Scene.Press(move.key, 3f);
        Assert.Same(exit, player.DominateSpace);
    }

    [Fact]
    public void UnderTheSpeedPotionASlideRunsAtThePotionsOwnSlowerTileTimeScale()
    {
        // On the same floor, the game time from the key to the end of the first slide: plain, then
        // after drinking the speed potion, whose tile time scale is 2 against the usual 10.
        var took = new float[2];
        // Each pass reboots, so both timings start from a fresh floor: plain first, then after
        // drinking Speed.
        foreach (var speed in new[] { false, true })
        {
            Scene.BootToPlaying();
            var player = GameInfo.Player;
            var start = (TileBase)player.DominateSpace;
            if (speed)
            {
                Singleton<PotionStore>.Instance.GivePotion(PotionType.Speed.GetAsset());
                Scene.Press(KeyCode.Space);
                Assert.True(player.HasActorStatus<SpeedPotionStatus>());
            }
            var move = Scene.Moves.First(m => start.GetTileInLane(m.direction) != null && start.GetTileInLane(m.direction).CanMoveInto(m.direction, false));

            // Time.time is game time, so the measurement does not depend on real frame speed.
            var began = Time.time;
            // PressKeys only sends the key, so the clock runs from the press until the wait below
            // ends.
            Engine.PressKeys(move.key);
            // A slide counts as finished once the player has left start and can move again, within
            // at most 3 seconds.
            Assert.True(Scene.RunUntil(() => player.DominateSpace != start && player.CanMove(), 3f));
            took[speed ? 1 : 0] = Time.time - began;
        }
        // The check asks only for at least twice the plain time and at most one second; a plain
        // slide of 0.2 s, for example, needs the speed one between 0.4 and 1 s.
        Assert.InRange(took[1], 2 * took[0], 1f);
    }

    [Fact]
    public void PoisonGasHurtsAnEnemyThatSharesItsTileWithAPickupOnlyOnce()
    {
        var scene = Scene.BootToPlaying();
        var start = (TileBase)GameInfo.Player.DominateSpace;
        // The first enterable neighbour is next to the drinker, so it lies inside the gas.
        var tile = start.GetTileInLane(Scene.Moves.First(m => start.GetTileInLane(m.direction) is TileBase t && t.CanMoveInto(m.direction, false)).direction);
        // An Impaler (2 health) beside the drinker, on a cheat-death pickup, which enemies leave lying.
        var impaler = ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Impaler], tile);
        var factory = Singleton<ActorFactory>.Instance;
        // SpawnPickup is a coroutine started on the factory; the one-second run lets it place the
        // pickup, which is checked next.
        factory.StartCoroutine(factory.SpawnPickup(PickupItemType.CheatDeath, tile, tile.StandPosition));
        Engine.Run(1f);
        Assert.Contains(tile.OccupiedActors, a => a is CheatDeathPickup);
        var health = impaler.HealthCtrl.HealthPoints;

        Singleton<PotionStore>.Instance.GivePotion(PotionType.Poison.GetAsset());
        Scene.Press(KeyCode.Space);

        Assert.True(tile.HasTileStatus<PoisonGasTileStatus>());
        // The Impaler starts with two health; one left means the gas hit it once even though two
        // actors share the tile.
        Assert.Equal(1, health.value);
    }
}
