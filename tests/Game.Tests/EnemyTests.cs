using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static int Distance(IOccupiable a, IOccupiable b)
    {
        var x = (TileBase)a;
        var y = (TileBase)b;
        return Math.Abs(x.Row - y.Row) + Math.Abs(x.Column - y.Column);
    }

    /// <summary>Boots into play with the floor's own enemies killed.</summary>
    static BootScene BootWithoutEnemies()
    {
        var scene = Scene.BootToPlaying();
        foreach (var other in UnityEngine.Object.FindObjectsOfType<GridEnemyController>())
            other.Death(null);
        Engine.Run(1f);
        return scene;
    }

    [Fact]
    public void AGammaSpawnedFromItsDataClosesInOnThePlayerOrHitsIt()
    {
        var scene = BootWithoutEnemies();
        var player = GameInfo.Player;
        player.HealthCtrl.HealthPoints.max = 99;
        player.HealthCtrl.HealthPoints.value = 99;
        var floor = Singleton<FloorController>.Instance.CurrentFloor;
        var far = floor.EnemySpawnableTiles.OrderByDescending(t => Distance(t, player.DominateSpace)).First();
        var gamma = ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Gamma], far);
        int start = Distance(gamma.DominateSpace, player.DominateSpace);

        foreach (var key in new[] { KeyCode.Q, KeyCode.D, KeyCode.Q, KeyCode.D })
            Scene.Press(key, 1.5f);

        Assert.True(Distance(gamma.DominateSpace, player.DominateSpace) < start || player.HealthCtrl.HealthPoints.value < 99);
    }

    [Fact]
    public void ADoggoThatMustFaceADiagonalOtherThanNorthEastTurnsToThePlayerAndItsLungeLands()
    {
        var scene = BootWithoutEnemies();
        var player = GameInfo.Player;
        var tile = (TileBase)player.DominateSpace;
        var open = Scene.Moves.Select(m => m.direction).Where(d => tile.GetTileInLane(d) is TileBase t && t.CanMoveInto(d, false)).ToList();
        // The Doggo must turn to a diagonal other than NorthEast to strike; the Debris, which the
        // player's blows leave standing, lets turns pass in place.
        var doggoSide = open.First(d => d != Direction.SouthWest);
        var debrisSide = open.First(d => d != doggoSide);
        ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Doggo], tile.GetTileInLane(doggoSide));
        ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Debris], tile.GetTileInLane(debrisSide));
        Engine.Run(0.5f);
        var health = player.HealthCtrl.HealthPoints.value;

        for (int i = 0; i < 3; i++)
            Scene.Press(Scene.Moves.First(m => m.direction == debrisSide).key, 1.5f);

        Assert.True(player.HealthCtrl.HealthPoints.value < health);
    }

    [Fact]
    public void TowardsATileOffItsLanesAnActorTurnsAlongTheLaneOfTheLongerDistance()
    {
        BootWithoutEnemies();
        var tiles = FloorInfo.Current.GetComponentsInChildren<TileBase>();
        Direction Towards(int rows, int columns) => tiles.SelectMany(s => tiles.Where(t => t.Row - s.Row == rows && t.Column - s.Column == columns).Select(t => s.GetDirectionTowards(t))).First();

        // Rows lie along NorthWest (up) and SouthEast, columns along NorthEast (left) and SouthWest.
        Assert.Equal(Direction.NorthWest, Towards(-2, 1));
        Assert.Equal(Direction.NorthEast, Towards(1, -2));
    }

    [Fact]
    public void AnImpalerWithTwoHealthSurvivesTheFirstBlowAndShowsTheDamage()
    {
        var scene = BootWithoutEnemies();
        var player = GameInfo.Player;
        var tile = (TileBase)player.DominateSpace;
        var (key, direction) = Scene.Moves.First(m => tile.GetTileInLane(m.direction) is TileBase t && t.CanMoveInto(m.direction, false));
        var impaler = ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Impaler], tile.GetTileInLane(direction));
        Engine.Run(0.5f);

        // The damage number shows over the Impaler, which is left with 1 health.
        Scene.Press(key, 0f);
        Assert.True(Scene.RunUntil(() => impaler != null && UnityEngine.Object.FindObjectsOfType<ScrollingCombatText>().Any(t => t.GetComponent<UnityEngine.UI.Text>().text == "1"
            && Vector3.Distance(t.transform.position, impaler.ActorPosition + impaler.DamageNumbersSpawnOffset) < 0.5f), 3f));
        Assert.Equal(1, impaler.HealthCtrl.HealthPoints.value);
    }

    [Fact]
    public void WhatTheWardensTheLichsAndTheStaffTipsSummonsBringIsStruckDownByThePlayer()
    {
        var scene = BootWithoutEnemies();
        GameObject Boss(string name) => scene.Data.Bosses.Single(b => b.Name == name).Asset;
        var tip = scene.Data.EnemyTypes[EnemyType.LichBrokenStaffTipCrystal].Prefab.GetComponent<LichBrokenStaffTipCrystal>();
        var squads = Boss("Warden").GetComponent<WardenBossController>().SummonAbility.EnemySquads
            .Concat(Boss("Lich").GetComponent<LichBossController>().SummonAbility.PowerLevels.SelectMany(l => l.EnemySquads))
            .Concat(tip.SummonAbility.PowerLevels.SelectMany(l => l.EnemySquads));
        var player = GameInfo.Player;
        player.HealthCtrl.HealthPoints.max = 99;
        player.HealthCtrl.HealthPoints.value = 99;

        // Each enemy they can bring stands next to the player, who strikes it until it falls.
        foreach (var type in squads.SelectMany(s => s.Collection).Select(e => e.EnemyType).Distinct())
        {
            var tile = (TileBase)player.DominateSpace;
            var (key, direction) = Scene.Moves.First(m => tile.GetTileInLane(m.direction) is TileBase t && t.CanMoveInto(m.direction, false));
            var enemy = ActorFactory.SpawnActor(type, tile.GetTileInLane(direction));
            Engine.Run(0.5f);
            for (int i = 0; i <= type.StartingHealth && enemy != null && !enemy.IsDieing(); i++)
                Scene.Press(key, 1.5f);
            Assert.True(enemy == null || enemy.IsDieing(), type.Name);
        }
    }

    [Fact]
    public void AMirrorMasterStringsItsProtectBeamToAnAlly()
    {
        var scene = BootWithoutEnemies();
        var floor = Singleton<FloorController>.Instance.CurrentFloor;
        var tiles = floor.EnemySpawnableTiles.OrderByDescending(t => Distance(t, GameInfo.Player.DominateSpace)).ToList();
        var mirror = (MirrorMasterEnemy)ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.MirrorMaster], tiles[0]);
        ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Gamma], tiles[1]);

        // The beam's arc runs from the MirrorMaster's beam origin to the ally it protects.
        for (int i = 0; i < 4 && !UnityEngine.Object.FindObjectsOfType<ArcTargets>().Any(a => a.Source == mirror._ProtectAbility.OriginTransform); i++)
            Scene.Press(i % 2 == 0 ? KeyCode.Q : KeyCode.D, 1.5f);
        var arc = UnityEngine.Object.FindObjectsOfType<ArcTargets>().Single(a => a.Source == mirror._ProtectAbility.OriginTransform);
        Assert.NotNull(arc.Target.GetComponent<ProtectAllyTargetActorStatus>());
    }

    [Fact]
    public void AFearedEnemyOfSpeedTwoFleesTwoTilesOnAFearedTurnAfterTheFirst()
    {
        var scene = BootWithoutEnemies();
        var floor = Singleton<FloorController>.Instance.CurrentFloor;
        // At row 1, column 3 the tile farthest from the player's start is held by the floor's Debris,
        // so the Fear enemy's first feared turn leaves it in place.
        var start = floor.Tiles.Single(t => t.Row == 1 && t.Column == 3);
        var enemy = ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Fear], start);
        Engine.Run(0.5f);
        ActorStatusFactory.ApplyStatus<FearActorStatus>(enemy, GameInfo.Player, Scripts.Model.StatusDurationType.Turns, 3);
        Scene.Press(KeyCode.A, 1.5f);
        Assert.Same(start, enemy.DominateSpace);

        // The player has slid to the corner; on the next turn the enemy flees it by its speed of two.
        Scene.Press(KeyCode.Q, 1.5f);
        Assert.Equal(2, Distance(start, enemy.DominateSpace));
    }
}

public class BehaviorTaskTests
{
    class Leaf : Task
    {
        public TaskResult Result;
        public int Runs;
        public Leaf(TaskResult result) { Result = result; }
        public override TaskResult Execute() { Runs++; return Result; }
    }

    static TaskResult RunToEnd(Task task, int limit = 20)
    {
        for (int i = 0; i < limit; i++)
        {
            var result = task.Update();
            if (result != TaskResult.executing)
                return result;
        }
        return TaskResult.executing;
    }

    [Fact]
    public void SequencerStopsOnAFailureOnlyWhenToldAndSucceedsAfterItsLastChild()
    {
        var after = new Leaf(TaskResult.success);
        Assert.Equal(TaskResult.fail, RunToEnd(new Sequencer(new Leaf(TaskResult.fail), after) { continueOnFail = false }));
        Assert.Equal(0, after.Runs);

        Assert.Equal(TaskResult.success, RunToEnd(new Sequencer(new Leaf(TaskResult.fail), after)));
        Assert.Equal(1, after.Runs);

        Assert.Equal(TaskResult.fail, RunToEnd(new Sequencer(new Task[] { null })));
    }

    [Fact]
    public void RepeaterRunsItsChildrenTheGivenTimesAndEndsOnFailureWhenAsked()
    {
        var a = new Leaf(TaskResult.success);
        var b = new Leaf(TaskResult.success);
        Assert.Equal(TaskResult.success, RunToEnd(new Repeater(a, b) { staticRepeatCount = 2 }));
        Assert.Equal(2, a.Runs);
        Assert.Equal(2, b.Runs);

        var failing = new Leaf(TaskResult.fail);
        Assert.Equal(TaskResult.fail, RunToEnd(new Repeater(failing) { staticRepeatCount = 3, endOnFailure = true }));
        Assert.Equal(1, failing.Runs);

        var forever = new Repeater(new Leaf(TaskResult.success)) { repeatForever = true };
        var looped = new Leaf(TaskResult.success);
        forever = new Repeater(looped) { repeatForever = true };
        for (int i = 0; i < 30; i++)
            Assert.DoesNotContain(forever.Update(), new[] { TaskResult.success, TaskResult.fail });
        Assert.True(looped.Runs > 5);
    }

    [Fact]
    public void RunFirstSuccessStopsAtTheFirstSuccessAndFailsWhenAllFail()
    {
        var first = new Leaf(TaskResult.fail);
        var second = new Leaf(TaskResult.success);
        var third = new Leaf(TaskResult.success);
        Assert.Equal(TaskResult.success, RunToEnd(new RunFirstSuccess(first, second, third)));
        Assert.Equal(0, third.Runs);

        Assert.Equal(TaskResult.fail, RunToEnd(new RunFirstSuccess(new Leaf(TaskResult.fail), new Leaf(TaskResult.fail))));
    }

    [Fact]
    public void IfTrueChoosesItsBranchOnceAtStartAndFailsWithoutOne()
    {
        bool flag = true;
        var yes = new Leaf(TaskResult.executing);
        var no = new Leaf(TaskResult.success);
        var node = new IfTrue(() => flag) { TrueTask = yes, FalseTask = no };
        Assert.Equal(TaskResult.executing, node.Update());
        flag = false;
        Assert.Equal(TaskResult.executing, node.Update());
        Assert.Equal(2, yes.Runs);
        Assert.Equal(0, no.Runs);

        Assert.Equal(TaskResult.fail, RunToEnd(new IfTrue(() => false) { TrueTask = yes }));
        Assert.Equal(TaskResult.fail, RunToEnd(new IfTrue(() => true)));
    }

    [Fact]
    public void WhileTrueRepeatsItsTaskUntilTheConditionTurnsFalse()
    {
        int count = 0;
        var body = new PerformAction(() => count++);
        Assert.Equal(TaskResult.success, RunToEnd(new WhileTrue(() => count < 3) { TrueTask = body }));
        Assert.Equal(3, count);
    }

    [Fact]
    public void EndTurnHoldsASequenceOnItsChildAndAThrowingActionFails()
    {
        var after = new Leaf(TaskResult.success);
        var sequence = new Sequencer(new EndTurn(), after);
        Assert.Equal(TaskResult.executing, sequence.Update());
        Assert.Equal(TaskResult.executing, sequence.Update());
        Assert.Equal(0, after.Runs);

        Assert.Equal(TaskResult.fail, new PerformAction(() => throw new InvalidOperationException()).Update());
    }
}

public class BossTests
{
    /// <summary>
    /// Makes the given cellblock the current one and takes the debug next-floor step (Shift+1) onto
    /// its last floor, the boss's; the player is given health enough to outlast the fight.
    /// </summary>
    static BlockBossController ReachBossFloor(CellBlockType type) => ReachBossFloor(type, out _);

    static BlockBossController ReachBossFloor(CellBlockType type, out BootScene scene)
    {
        scene = Scene.BootToPlaying();
        var cells = Singleton<CellBlockController>.Instance;
        cells.InitializeCellBlock(cells.GetFirstCellBlockByType(type), false);
        MasterGameStateController.Instance.FloorTransition.NextFloorIndex = cells.CalculatedFloors.Length - 2;
        Singleton<DebugController>.Instance.NextFloor();
        Assert.True(Scene.RunUntil(() => Scene.State == MasterGameStateController.GameStates.Playing
            && !GameInfo.Player.IsPlunging() && BlockBossController.CurrentBoss != null, 20));
        GameInfo.Player.HealthCtrl.HealthPoints.max = 999;
        GameInfo.Player.HealthCtrl.HealthPoints.value = 999;
        return BlockBossController.CurrentBoss;
    }

    /// <summary>
    /// Turn after turn the player moves and the boss takes 2 damage through its own damage path,
    /// until the condition holds.
    /// </summary>
    static void FightUntil(BlockBossController boss, Func<bool> condition, int turns = 30)
    {
        for (int i = 0; i < turns && !condition(); i++)
        {
            if (boss != null && boss.Health.HealthPoints.value > 0)
                boss.StartCoroutine(boss.ApplyDamage(2, GameInfo.Player.gameObject));
            Scene.Press(i % 2 == 0 ? KeyCode.Q : KeyCode.D, 2f);
        }
    }

    [Fact]
    public void TheWardenFallsAndEscapesLeavingAPortalToTheLichsFloor()
    {
        var warden = (WardenBossController)ReachBossFloor(CellBlockType.VoidBlocks);
        var floor = warden.Floor;
        FightUntil(warden, () => warden == null);
        Assert.True(warden == null);
        var portals = floor.Tiles.Select(t => t.GetComponent<FloorPortalTileStatus>()).Where(p => p != null).ToList();
        Assert.NotEmpty(portals);
        Assert.All(portals, p => Assert.Equal("Lich Floor", p.FloorPairing.name));
    }

    [Fact]
    public void ABossKilledWhileAnAddIsAliveOnItsFloorReachesItsDyingStateWithNoExceptionLogged()
    {
        var warden = ReachBossFloor(CellBlockType.VoidBlocks, out var scene);
        FightUntil(warden, () => warden.Health.HealthPoints.value <= 2);
        var add = ActorFactory.SpawnActor(scene.Data.EnemyTypes[EnemyType.Gamma],
            warden.Floor.Tiles.First(t => t.OccupiedActors.Count == 0 && t.CanMoveInto()));
        Engine.Run(0.5f);
        Assert.True(add != null && add.HealthCtrl.HealthPoints.value > 0);

        var log = new System.IO.StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            warden.StartCoroutine(warden.ApplyDamage(2, GameInfo.Player.gameObject));
            Assert.True(Scene.RunUntil(() => warden == null || warden.IsDieing(), 5f));
            Engine.Run(2f);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.True(add == null);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>The key that slides the player straight onto the target tile, if one lane leads there.</summary>
    static KeyCode? KeyToward(TileBase target)
    {
        if (target == null || !(GameInfo.Player.DominateSpace is TileBase here))
            return null;
        foreach (var (key, direction) in Scene.Moves)
            for (var k = 1; here.GetTileInLane(direction, k) != null; k++)
                if (here.GetTileInLane(direction, k) == target)
                    return key;
        return null;
    }

    static TileBase TileWith<T>() where T : TileStatus
    {
        return Singleton<FloorController>.Instance.CurrentFloor?.Tiles.FirstOrDefault(t => t.GetComponent<T>() != null);
    }

    [Fact]
    public void TheLichIsBonkedFromItsGrabFloorAndFallsToTheFinalBonk()
    {
        var warden = ReachBossFloor(CellBlockType.VoidBlocks);
        FightUntil(warden, () => warden == null);
        MasterGameStateController.Instance.TeleportToFloor(TileWith<FloorPortalTileStatus>().GetComponent<FloorPortalTileStatus>().FloorPairing);
        Assert.True(Scene.RunUntil(() => BlockBossController.CurrentBoss is LichBossController, 20));
        var lich = (LichBossController)BlockBossController.CurrentBoss;

        // Off stage it stands where no tile borders it on a lane, so no slide stops beside it to
        // strike it.
        var floor = Singleton<FloorController>.Instance.CurrentFloor;
        var offStage = floor.GetSpaceByTag(lich.Positions.Single(p => p.Position == LichBossController.LichPosition.None).RootTag);
        Assert.DoesNotContain(floor.Tiles, t => Scene.Moves.Any(m => t.Cell.GetCellInlane(m.direction) is Cell c && c.Row == offStage.Row && c.Column == offStage.Column));

        // Each turn: on the grab floor the player makes for its portal back onto the Lich's head;
        // in the final phase the staff's crystal is struck down and the player takes its portal to
        // the final bonk; otherwise the Lich, when it stands on the stage, takes 2 damage. With no lane
        // to the target the player makes a random move, so it can't loop between the same corners.
        // Between turns, each frame notes a main-phase spell that ends its cast and each place on
        // the stage the Lich stands on.
        bool grabbed = false, finalPortal = false, cast = false;
        var places = new HashSet<LichBossController.LichPosition>();
        var spells = new LichBossAbility[] { lich.SummonAbility, lich.FireballAbility, lich.QuakeAbility, lich.CreepingVineAbility };
        var walk = new System.Random(1);
        for (int i = 0; i < 80 && lich != null; i++)
        {
            TileBase target = null;
            if (Singleton<FloorController>.Instance.CurrentFloor?.SeedInfo.FloorParingData.name == "Lich Grab Floor")
            {
                grabbed = true;
                target = TileWith<LichPortalTileStatis>();
            }
            else if (lich.CurrentPhase.FinalPhase)
            {
                var crystal = lich.FinalPhaseCrystal;
                if (crystal != null && crystal.HealthCtrl.HealthPoints.value > 0)
                    crystal.StartCoroutine(crystal.ApplyDamage(99, GameInfo.Player.gameObject));
                target = TileWith<FinalLichBonkPortalTileStatus>();
                finalPortal |= target != null;
            }
            else if (lich.CurrentPosition.Value?.Position > LichBossController.LichPosition.None && lich.Attackable && lich.Health.HealthPoints.value > 0)
                lich.StartCoroutine(lich.ApplyDamage(2, GameInfo.Player.gameObject));
            Scene.Press(KeyToward(target) ?? Scene.Moves[walk.Next(4)].key, 0f);
            Scene.RunUntil(() =>
            {
                cast |= lich != null && !lich.CurrentPhase.FinalPhase && spells.Any(s => s.AbiltyCooldown.OnCooldown);
                if (lich != null && lich.CurrentPosition.Value?.Position > LichBossController.LichPosition.None)
                    places.Add(lich.CurrentPosition.Value.Position);
                return false;
            }, 2f);
        }
        Assert.True(cast);
        Assert.True(places.Count > 1);
        Assert.True(grabbed);
        Assert.True(finalPortal);
        Assert.True(lich == null);
    }

    [Fact]
    public void FoundreaIsFoughtToTheEndOfItsDeathSequence()
    {
        var foundrea = ReachBossFloor(CellBlockType.IronBlocks);
        FightUntil(foundrea, () => foundrea == null);
        Assert.True(foundrea == null);
    }

    [Fact]
    public void ThePanopticonIsStruckAfterItSurfacesToTheEndOfItsDeathSequenceAndTheRunGoesOn()
    {
        var panopticon = (PanopticonBossController)ReachBossFloor(CellBlockType.MadBlocks);
        var player = GameInfo.Player;

        // Each turn its eye stalks are struck down, so that it surfaces; meanwhile the player
        // slides along the near edge and up the left one, to the stop at 2,0 in line with its
        // body, and once it has surfaced strikes it from there.
        bool surfaced = false;
        for (int i = 0; i < 40 && panopticon != null; i++)
        {
            foreach (var stalk in panopticon.SummonEyestalksAbility.SummonedEyeStalks)
                stalk.StartCoroutine(stalk.ApplyDamage(99, player.gameObject));
            surfaced |= panopticon.Healthbar != null;
            Scene.Press(surfaced ? KeyCode.A : i % 2 == 0 ? KeyCode.E : KeyCode.Q, 2f);
        }
        Assert.True(panopticon == null);

        // Down the left edge over the pickup it leaves, along the near edge to the exit it revealed,
        // past the comic into the next cellblock.
        foreach (var key in new[] { KeyCode.E, KeyCode.D, KeyCode.A, KeyCode.Return, KeyCode.Return })
            Scene.Press(key, 2f);
        Assert.Equal(CellBlockType.VoidBlocks, Singleton<CellBlockController>.Instance.CurrentCellBlockType);
    }

    [Fact]
    public void WithThePanopticonsBodyAndEveryStalkTileBrokenItsPickupAndExitAreReachedBySlidesFromEveryTileLeft()
    {
        var panopticon = (PanopticonBossController)ReachBossFloor(CellBlockType.MadBlocks);
        var floor = panopticon.Floor;
        foreach (var tag in panopticon.SummonEyestalksAbility.EyeStalkSpawnTags.Append(panopticon.SurfaceAbility.SurfacingTilesTag))
            foreach (TileBase tile in floor.GetSpacesWithTag(tag))
                tile.Broken = true;
        var pickup = (TileBase)floor.GetSpaceByTag(panopticon.PostBossPickupTileTag);
        floor.ExitTile.Hidden = false;
        Assert.False(pickup.Broken);

        // From each tile left, the player's slides from every stop reached pass over the pickup and
        // stop on the exit.
        foreach (var start in floor.Tiles.Where(t => !t.Broken))
        {
            var (stops, passed) = Slides(start);
            Assert.True(passed.Contains(pickup) && stops.Contains(floor.ExitTile), start.Row + "," + start.Column);
        }
    }

    [Fact]
    public void OnTheWardensFloorSlidesFromEveryTilePassATileOfEachOfItsPlaces()
    {
        var warden = (WardenBossController)ReachBossFloor(CellBlockType.VoidBlocks);
        var floor = warden.Floor;
        foreach (var start in floor.Tiles.Where(t => t.CanMoveInto(Direction.None, false, true)))
        {
            var (_, passed) = Slides(start);
            Assert.All(warden.MoveAbility.PositionTags, tag => Assert.True(floor.GetSpacesWithTag(tag).Any(passed.Contains), start.Row + "," + start.Column + " " + tag));
        }
    }

    /// <summary>
    /// The stops reached and the tiles passed by the player's slides from the given tile and from
    /// every stop reached, past any occupant, as on a floor with no actor on it.
    /// </summary>
    static (HashSet<TileBase> stops, HashSet<TileBase> passed) Slides(TileBase start)
    {
        var stops = new HashSet<TileBase> { start };
        var passed = new HashSet<TileBase> { start };
        var open = new Queue<TileBase>(stops);
        while (open.Count > 0)
        {
            var stop = open.Dequeue();
            foreach (var (_, direction) in Scene.Moves)
            {
                var here = stop;
                while (here.GetTileInLane(direction, 1) is TileBase next && next.CanMoveInto(direction, false, true))
                    passed.Add(here = next);
                if (stops.Add(here))
                    open.Enqueue(here);
            }
        }
        return (stops, passed);
    }

    [Fact]
    public void ThePanopticonsEyeStalksLeaveNoTileLockedBehindThemAsTheyMove()
    {
        var panopticon = (PanopticonBossController)ReachBossFloor(CellBlockType.MadBlocks);
        var tiles = panopticon.Floor.GetComponentsInChildren<TileBase>();
        var stood = 0;
        for (int i = 0; i < 30; i++)
        {
            Scene.Press(i % 2 == 0 ? KeyCode.E : KeyCode.Q, 2f);
            // A stalk locks the tile it moves to, and once it stands in that tile's cell the tile is
            // free again for the next move of any stalk.
            foreach (var stalk in panopticon.SummonEyestalksAbility.SummonedEyeStalks.Where(s => s != null && s.DominateSpace != null))
            {
                stood++;
                Assert.DoesNotContain(tiles, t => ReferenceEquals(t.Cell, stalk.DominateSpace) && ReferenceEquals(t.Locked, stalk.MoveAbility));
            }
        }
        Assert.True(stood > 0);
    }

    [Fact]
    public void ThePanopticonsGazeHitsThePlayerStandingInTheGazedArea()
    {
        var panopticon = (PanopticonBossController)ReachBossFloor(CellBlockType.MadBlocks);
        var player = GameInfo.Player;
        var stats = Singleton<SessionController>.Instance.CurrentSession.Stats;
        int Gazes() => stats.Values.SelectMany(s => s).OfType<PlayerTookDamageSessionStat>().Count(s => s.DamageType == DamageType.Gaze);
        var before = Gazes();

        // Each turn its eye stalks are struck down, so that it surfaces, and the player makes for
        // it down the middle lane, then stands in front of it striking it, facing its gaze.
        for (int i = 0; i < 24 && Gazes() == before; i++)
        {
            foreach (var stalk in panopticon.SummonEyestalksAbility.SummonedEyeStalks)
                stalk.StartCoroutine(stalk.ApplyDamage(99, player.gameObject));
            Scene.Press(((TileBase)player.DominateSpace).Row <= 1 ? KeyCode.D : KeyCode.Q, 2f);
        }

        Assert.True(Gazes() > before);
        Assert.Contains(panopticon.FacingDirection, panopticon.MajorGazeAbility.GetDirectionsActorIsIn(player));
    }
}
