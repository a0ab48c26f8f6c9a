/*
 * One EnemyTypeData per EnemyType with its starting health, its prefab carrying the enemy's class
 * (Alpha, which has no class of its own, uses GammaEnemy's) and the ability parts its class reads,
 * squads that between them field every enemy but the Lich's pieces, and one BlockBossData per boss
 * class with its abilities, positions and phases;
 * BossFloor lays out each boss's floor with the tile tags the boss asks for (Floors calls it).
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Actors.EnemyController;
using UnityEngine;

public static class Enemies
{
    public static void Create(BootScene scene, GameData data)
    {
        Add(scene, data, EnemyType.Alpha, typeof(GammaEnemy), 1);
        Add(scene, data, EnemyType.Coward, typeof(CowardEnemy), 1);
        Add(scene, data, EnemyType.Debris, typeof(Debris), 1);
        Add(scene, data, EnemyType.Displacer, typeof(DisplacerEnemy), 1);
        Add(scene, data, EnemyType.Doggo, typeof(Doggo), 1);
        Add(scene, data, EnemyType.Doppelganger, typeof(DoppelgangerEnemy), 2);
        Add(scene, data, EnemyType.EyeStalk, typeof(EyeStalk), 1);
        Add(scene, data, EnemyType.Fear, typeof(FearEnemy), 2);
        Add(scene, data, EnemyType.Gamma, typeof(GammaEnemy), 1);
        Add(scene, data, EnemyType.Impaler, typeof(ImpalerEnemy), 2);
        Add(scene, data, EnemyType.LichBrokenStaffTipCrystal, typeof(LichBrokenStaffTipCrystal), 3);
        Add(scene, data, EnemyType.LichCrystalStand, typeof(LichCrystalStand), 1);
        Add(scene, data, EnemyType.Luminater, typeof(LuminaterEnemy), 2);
        Add(scene, data, EnemyType.MirrorMaster, typeof(MirrorMasterEnemy), 2);
        Add(scene, data, EnemyType.MoltenCasing, typeof(MoltenCasing), 1);
        Add(scene, data, EnemyType.PoisonLobGoo, typeof(PoisonLobGoo), 1);
        Add(scene, data, EnemyType.Shield, typeof(ShieldEnemy), 3);
        AbilityParts(scene, data);

        // Squads of two, in the order of the enum, so every enemy has a floor it stands on; the
        // Lich's pieces stay on its floors: its crystal stand on the grab floor, the staff's tip
        // spawned by its failed grab.
        var types = new List<EnemyTypeData>(data.EnemyTypes.Values);
        types.RemoveAll(t => t.EnemyType == EnemyType.LichCrystalStand || t.EnemyType == EnemyType.LichBrokenStaffTipCrystal);
        for (int i = 0; i < types.Count; i += 2)
        {
            var squad = BootScene.Asset<EnemySquad>("Squad " + (i / 2 + 1));
            squad.Collection.Add(new EnemySquad.EnemySquadEntry { EnemyType = types[i], Count = 1 });
            if (i + 1 < types.Count)
                squad.Collection.Add(new EnemySquad.EnemySquadEntry { EnemyType = types[i + 1], Count = 1 });
            data.Squads.Add(squad);
        }

        data.Bosses.Add(Foundrea(scene, data));
        data.Bosses.Add(Panopticon(scene, data));
        data.Bosses.Add(Warden(scene, data));
        data.Bosses.Add(Lich(scene, data));
    }

    static void Add(BootScene scene, GameData data, EnemyType type, Type enemyClass, int health)
    {
        var enemy = BootScene.Asset<EnemyTypeData>(type.ToString());
        enemy.EnemyType = type;
        enemy.Name = type.ToString();
        enemy.UiTexture = new Texture { name = type.ToString() };
        enemy.BaseAttackPower = 1;
        enemy.StartingHealth = health;
        enemy.Prefab = Actors.Prefab(scene, type.ToString(), enemyClass).gameObject;
        data.EnemyTypes[type] = enemy;
    }

    /// <summary>
    /// Each enemy's abilities as components beside it, with the fields its class reads them from.
    /// </summary>
    static void AbilityParts(BootScene scene, GameData data)
    {
        GameObject Of(EnemyType type) => data.EnemyTypes[type].Prefab;

        BootScene.Add<LungAttack>(Of(EnemyType.Alpha));
        BootScene.Add<LungAttack>(Of(EnemyType.Gamma));
        BootScene.Add<LungAttack>(Of(EnemyType.Doggo));
        Of(EnemyType.Displacer).GetComponent<DisplacerEnemy>().LungAttackAbility = BootScene.Add<LungAttack>(Of(EnemyType.Displacer));
        Of(EnemyType.Shield).GetComponent<ShieldEnemy>().MeleeAttack = BootScene.Add<Melee>(Of(EnemyType.Shield));

        var mirror = Of(EnemyType.MirrorMaster).GetComponent<MirrorMasterEnemy>();
        mirror.MeleeAttack = BootScene.Add<Melee>(mirror.gameObject);
        mirror._ProtectAbility = BootScene.Add<ProtectAllyAbility>(mirror.gameObject);
        mirror._ProtectAbility.OriginTransform = mirror.transform;

        var fear = Of(EnemyType.Fear).GetComponent<FearEnemy>();
        fear.FearAbility = BootScene.Add<FearShriek>(fear.gameObject);
        fear.CleaveAbility = BootScene.Add<Cleave>(fear.gameObject);
        fear.CleaveAbility.AttackEffect = data.Effect();

        var impaler = Of(EnemyType.Impaler).GetComponent<ImpalerEnemy>();
        impaler._ThrowSpearAttack = BootScene.Add<ThrowProjectile>(impaler.gameObject);
        impaler._ThrowSpearAttack.ProjectileAsset = Actors.Prefab(scene, "Spear", typeof(GridProjectile)).transform;

        var luminater = Of(EnemyType.Luminater).GetComponent<LuminaterEnemy>();
        var scatter = BootScene.Add<DarkFlameScatterAbility>(luminater.gameObject);
        scatter.ProjectileAsset = Actors.Prefab(scene, "Dark Flame", typeof(DarkFlameProjectile)).transform;
        luminater.ThrowDarkFlameAbility = scatter;

        var goo = Of(EnemyType.PoisonLobGoo).GetComponent<PoisonLobGoo>();
        goo.DetonationEffect = data.Effect();
        goo.DetonationAbility = BootScene.Add<Detonate>(goo.gameObject);
        goo.DetonationAbility.DetonationEffect = data.Effect();

        var stalk = Of(EnemyType.EyeStalk).GetComponent<EyeStalk>();
        stalk.MinorGazeAbility = BootScene.Add<MinorGaze>(stalk.gameObject);
        stalk.MinorGazeAbility.ActiveGaze_NW = data.Effect();
        stalk.MinorGazeAbility.ActiveGaze_NE = data.Effect();
        stalk.MinorGazeAbility.ActiveGaze_SW = data.Effect();
        stalk.MinorGazeAbility.ActiveGaze_SE = data.Effect();
        stalk.LobAbility = BootScene.Add<Lob>(stalk.gameObject);
        var blob = (StatusPoisonBlob)Actors.Prefab(scene, "Poison Blob", typeof(StatusPoisonBlob));
        blob.SpawnedGlob = data.EnemyTypes[EnemyType.PoisonLobGoo];
        blob.DetonationEffect = data.Effect();
        stalk.LobAbility.ProjectileAsset = blob.transform;
        stalk.MoveAbility = BootScene.Add<EyeStalkMove>(stalk.gameObject);
        stalk.MoveAbility.BaseEffect = data.Effect();
        stalk.MoveAbility.BreakTileShockwaveData = ScriptableObject.CreateInstance<ShockwaveData>();

        Of(EnemyType.Doppelganger).GetComponent<DoppelgangerEnemy>().Properties = data.PlayerProperties;
        Of(EnemyType.LichCrystalStand).GetComponent<LichCrystalStand>().ExplosionEffect = data.Effect();

        var casing = Of(EnemyType.MoltenCasing).GetComponent<MoltenCasing>();
        casing.DetonationEffect = data.Effect();
        casing.EnemySpawnTypes.Add(data.EnemyTypes[EnemyType.Gamma]);
        casing.EnemySpawnTypes.Add(data.EnemyTypes[EnemyType.Doggo]);
    }

    static BlockBossData Boss(BootScene scene, GameData data, string name, Type bossClass)
    {
        var boss = BootScene.Asset<BlockBossData>(name);
        boss.Name = name;
        var prefab = scene.Prefab(name);
        var health = BootScene.Add<Health>(prefab);
        health.HealthPoints.max = BossHealth;
        health.HealthPoints.value = BossHealth;
        var controller = (BlockBossController)BootScene.Add(prefab, bossClass);
        controller.Health = health;
        controller.GraphicTranform = scene.Prefab("Graphic", prefab.transform).transform;
        controller.AnimationCtrl = Actors.Animation(scene, controller.GraphicTranform);
        controller.SkeletonAnimator = controller.AnimationCtrl.Single._SkeletonAnimator;
        controller.HealthBarPrefab = HealthBar(scene);
        controller.BossMusicClip = new AudioClip { name = name + " Music" };
        Fill(scene, data, controller, 0);
        boss.Asset = prefab;
        return boss;
    }

    public const int BossHealth = 12;

    /// <summary>
    /// The Warden: lands on its chair in one 2 x 2 corner, jumps between the four corners, zaps,
    /// throws fireballs and summons squads.
    /// </summary>
    static BlockBossData Warden(BootScene scene, GameData data)
    {
        var boss = Boss(scene, data, "Warden", typeof(WardenBossController));
        var warden = boss.Asset.GetComponent<WardenBossController>();
        warden.StartingPosTag = "warden.pos.1";
        Actors.Animation(scene, warden.StandingGraphic);
        warden.MoveAbility.PositionTags.AddRange(new[] { "warden.pos.1", "warden.pos.2", "warden.pos.3", "warden.pos.4" });
        var fireball = scene.Prefab("Warden Fireball");
        Fill(scene, data, BootScene.Add<WarenFireballProjectile>(fireball), 1);
        warden.FireballAbility.ProjectilePrefab = fireball;
        // Summons draw the first squad alone: the second holds Debris, which no blow removes.
        warden.SummonAbility.EnemySquads.AddRange(data.Squads.GetRange(0, 1));
        return boss;
    }

    /// <summary>
    /// The Panopticon: surfaces onto the floor's middle tiles, where the player can strike it; its
    /// gaze sweeps the tiles in front of it along the diagonal it faces, its eye stalks rise on the
    /// ring's side by each of those areas, and its gas fills the ring of tiles around its body.
    /// </summary>
    static BlockBossData Panopticon(BootScene scene, GameData data)
    {
        var boss = Boss(scene, data, "Panopticon", typeof(PanopticonBossController));
        var panopticon = boss.Asset.GetComponent<PanopticonBossController>();
        panopticon.SurfaceAbility.SurfacingTilesTag = "Boss.Spawn";
        var gaze = panopticon.MajorGazeAbility;
        foreach (var direction in new[] { Direction.NorthEast, Direction.NorthWest, Direction.SouthEast, Direction.SouthWest })
        {
            gaze.GazeMetadata.Add(Engine.FillSerializedDefaults(new MajorGaze.GazeDirectionData
            {
                GazeDirection = direction,
                EffectedAreaTagName = "panopticon.gaze." + direction,
                ActiveEffect = data.Effect(),
                ArrowIndicator = data.Effect()
            }));
            panopticon.SummonEyestalksAbility.EyeStalkSpawnTags.Add("panopticon.stalks." + direction);
        }
        gaze.PrepGazeEffects.AddRange(new[] { data.Effect(), data.Effect() });
        panopticon.SummonEyestalksAbility.EnemyToSpawn = data.EnemyTypes[EnemyType.EyeStalk];
        panopticon.GasAbility.GasTag = "panopticon.gas";

        // Each phase summons stalks up to the summon's own limits; the gaze's cooldown, counted
        // from its start, outlasts its two turns of charge and the turn after, so the gas gets a
        // turn between gazes. The phases after the reveal split the health in three.
        var stalks = panopticon.SummonEyestalksAbility;
        foreach (var phase in new[] { panopticon.Phase1AbilitySettings, panopticon.Phase2AbilitySettings, panopticon.Phase3AbilitySettings, panopticon.Phase4AbilitySettings })
        {
            phase.EyeStalkSpawnLimit = stalks.EyeStalkSpawnLimit;
            phase.EyestalkPerSpawn = stalks.EyeStalksPerSummon;
            phase.MajorGazeCooldown = 4;
        }
        panopticon.Phase3TransitionHealth = BossHealth * 2 / 3;
        panopticon.Phase4TransitionHealth = BossHealth / 3;
        return boss;
    }

    /// <summary>
    /// The Iron Block boss, Foundrea: its body on the far row at the left, middle or right, jabbing,
    /// slamming its arms, spouting a geyser down its column and raining molten globs, in three phases.
    /// </summary>
    static BlockBossData Foundrea(BootScene scene, GameData data)
    {
        var boss = Boss(scene, data, "Foundrea", typeof(IronBlockBossController));
        var foundrea = boss.Asset.GetComponent<IronBlockBossController>();
        var left = Position(scene, boss.Asset, "left");
        var middle = Position(scene, boss.Asset, "middle");
        var right = Position(scene, boss.Asset, "right");
        middle.Left = left;
        middle.Right = right;
        left.Right = middle;
        right.Left = middle;
        foundrea.BossPositions.AddRange(new[] { left, middle, right });
        foundrea.CurrentBossPostion = middle;

        foundrea.FirstPhaseData.HealthToTransition = BossHealth * 2 / 3;
        foundrea.SecondPhaseData.HealthToTransition = BossHealth / 3;
        foundrea.ThridPhaseData.HealthToTransition = -1;
        foreach (var phase in new[] { foundrea.FirstPhaseData, foundrea.SecondPhaseData, foundrea.ThridPhaseData })
        {
            phase.DebrisSpawnTags.AddRange(new[] { "foundrea.debris.1", "foundrea.debris.2" });
            phase.ArmSlamSweepEnabled = true;
            phase.MoltenSpoutEnabled = true;
            phase.JabEnabled = true;
        }
        foundrea.SecondPhaseData.ArmSlamSweepEnabled = true;

        var glob = scene.Prefab("Molten Glob");
        var falling = BootScene.Add<MoltenFallingGlob>(glob);
        Fill(scene, data, falling, 1);
        falling.EnemyTypeToSpawn = data.EnemyTypes[EnemyType.MoltenCasing];
        foundrea.MoltenVolleyAbility.MoltenGlobPrefab = glob;
        foundrea.MoltenVolleyAbility.DebrisSpawnTags.AddRange(foundrea.FirstPhaseData.DebrisSpawnTags);

        var spout = (MoltenGeyserProjectile)Actors.Prefab(scene, "Molten Geyser Projectile", typeof(MoltenGeyserProjectile));
        spout.DetonationEffect = data.Effect();
        spout.MoltenCasingActorData = data.EnemyTypes[EnemyType.MoltenCasing];
        foundrea.MoltenGeyserAbility.ProjectilePrefab = spout.gameObject;
        return boss;
    }

    /// <summary>
    /// The Lich: off stage at first, then at the left, centre or right of the far side, with two
    /// phases before its final one, the grab that takes the player between them, and the bonk
    /// landing tile in front of each place.
    /// </summary>
    static BlockBossData Lich(BootScene scene, GameData data)
    {
        var boss = Boss(scene, data, "Lich", typeof(LichBossController));
        var lich = boss.Asset.GetComponent<LichBossController>();
        lich.Phases.Add(new LichBossController.LichPhaseData { PhaseStartingHealth = BossHealth, MinHealthToTransitionToNextPhase = BossHealth * 2 / 3, PowerLevel = 1, AdditionalAbilities = 1 });
        lich.Phases.Add(new LichBossController.LichPhaseData { PhaseStartingHealth = BossHealth * 2 / 3, MinHealthToTransitionToNextPhase = BossHealth / 3, PowerLevel = 2, AdditionalAbilities = 1 });
        lich.Phases.Add(new LichBossController.LichPhaseData { FinalPhase = true, PhaseStartingHealth = BossHealth / 3, PowerLevel = 3, AdditionalAbilities = 1 });
        foreach (var (position, name) in new[] { (LichBossController.LichPosition.None, "none"), (LichBossController.LichPosition.Left, "left"), (LichBossController.LichPosition.Center, "center"), (LichBossController.LichPosition.Right, "right") })
        {
            lich.Positions.Add(Engine.FillSerializedDefaults(new LichBossController.LichPositionalData
            {
                Position = position,
                FacingDirection = Direction.SouthWest,
                RootTag = "lich." + name,
                BodyTag = "lich." + name,
                BonkLandingTag = "lich." + name + ".bonk",
                ValidMoveSpace = position != LichBossController.LichPosition.None
            }));
        }
        lich.NormalBonkDamage = 2;
        lich.MoveAbility.BaseLineAbility = true;
        lich.GrabAbility.BaseLineAbility = true;
        lich.FailedGrabAbility.BaseLineAbility = true;
        lich.GrabAbility.Floors.Add(GrabFloor(data));
        Gems(scene, data, lich.GemCtrl);

        // The spells that a phase enables, one power level per phase: the summon calls the first
        // squad near the player, as the Warden's does, the quake drops molten rocks beside the
        // place the Lich stands on (never the centre; off stage, where no tile is tagged, only at
        // random), the creeping vines grow from tumors.
        var tumor = BootScene.Asset<EnemyTypeData>("CreepTumor");
        tumor.Name = tumor.name;
        tumor.StartingHealth = 1;
        tumor.Prefab = Actors.Prefab(scene, "CreepTumor", typeof(CreepTumor)).gameObject;
        tumor.Prefab.GetComponent<CreepTumor>().DyingEffect = data.Effect();
        lich.CreepingVineAbility.CreepTumorEnemyType = tumor;
        lich.QuakeAbility.SpawnedRockPrefabActorData = data.EnemyTypes[EnemyType.MoltenCasing];
        foreach (var phase in lich.Phases)
        {
            var level = phase.PowerLevel;
            lich.SummonAbility.PowerLevels.Add(new LichSummonAbility.SummonPowerLevel { PowerLevel = level, EnemySquads = data.Squads.GetRange(0, 1) });
            lich.FireballAbility.PowerLevels.Add(new LichFireballAbility.FireballPowerLevel { PowerLevel = level });
            lich.CreepingVineAbility.PowerLevels.Add(new LichCreepVineAbility.CreepVinePowerLevel { PowerLevel = level, CreepDecay = 1 });
            var quake = new LichQuakeAbility.QuakePowerLevel { PowerLevel = level, SpawnedRockCount = level, RockSpawningPositions = new List<LichQuakeAbility.QuakePowerLevel.RockSpawningPosition>() };
            foreach (var place in lich.Positions)
                quake.RockSpawningPositions.Add(new LichQuakeAbility.QuakePowerLevel.RockSpawningPosition { Position = place.Position, TagName = place.RootTag + ".rocks" });
            lich.QuakeAbility.PowerLevels.Add(quake);
        }

        // The final phase: the grab backfires, the stage shakes in three stages and the staff's
        // tip lands as the crystal enemy, with gems of its own that take over the Lich's.
        var tipData = data.EnemyTypes[EnemyType.LichBrokenStaffTipCrystal];
        lich.FailedGrabAbility.ShardEnemyData = tipData;
        for (int i = 0; i < 3; i++)
            lich.FailedGrabAbility.Instablity_Stages.Add(ScriptableObject.CreateInstance<ScreenEffectData>());
        var tip = tipData.Prefab.GetComponent<LichBrokenStaffTipCrystal>();
        tip.SummonAbility = (LichSummonAbility)BootScene.Add(tip.gameObject, typeof(LichSummonAbility));
        Fill(scene, data, tip.SummonAbility, 1);
        tip.FireballAbility = (LichFireballAbility)BootScene.Add(tip.gameObject, typeof(LichFireballAbility));
        Fill(scene, data, tip.FireballAbility, 1);
        // The tip casts at power level 0.
        tip.SummonAbility.PowerLevels.Add(new LichSummonAbility.SummonPowerLevel { PowerLevel = 0, EnemySquads = data.Squads.GetRange(0, 1) });
        tip.FireballAbility.PowerLevels.Add(new LichFireballAbility.FireballPowerLevel { PowerLevel = 0 });
        tip.LightningCtrl = BootScene.Add<CrystalLightingController>(scene.Prefab("Lightning", tip.transform));
        Fill(scene, data, tip.LightningCtrl, 1);
        tip.GemCtrl = BootScene.Add<LichGemController>(scene.Prefab("Gems", tip.transform));
        Fill(scene, data, tip.GemCtrl, 1);
        Gems(scene, data, tip.GemCtrl);
        return boss;
    }

    /// <summary>
    /// A gem controller's three gem sockets and colours, and the parts of its gem and crystal.
    /// </summary>
    static void Gems(BootScene scene, GameData data, LichGemController gems)
    {
        for (int i = 0; i < 3; i++)
        {
            var socket = BootScene.Add<GemSocket>(scene.Prefab("Gem Socket " + i, gems.SpinTransform));
            socket.OffsetTransform = scene.Prefab("Offset", socket.transform).transform;
            gems.GemHomeSockets.Add(socket);
        }
        gems.StartingGemColors = new[] { Color.red, Color.green, Color.blue };
        Fill(scene, data, gems.GemPrefab, 1);
        Fill(scene, data, gems.LichCrystalPrefab, 1);
    }

    /// <summary>
    /// The floor the Lich's grab throws the player onto: 5 x 5, the player's spawn on the near edge
    /// and, on the far edge, the portal that drops the player back onto the Lich's head; its crystal
    /// stand opens another such portal where it is broken.
    /// </summary>
    static FloorPairingData GrabFloor(GameData data)
    {
        var plan = BootScene.Asset<FloorPlan>("Lich Grab Floor");
        plan.Enabled = true;
        plan.FloorType = FloorType.Normal;
        plan.CanFlipRows = false;
        plan.CanFlipColumns = false;
        plan.CanSwapRowsAndColumns = false;
        plan.TileData = new TileSeedInfo[25];
        for (int i = 0; i < plan.TileData.Length; i++)
            plan.TileData[i] = Engine.FillSerializedDefaults(new TileSeedInfo { Enabled = true, Type = TileSeedType.NORMAL });
        plan.TileData[4 * 5 + 2].Type = TileSeedType.PLAYER_SPAWN;
        plan.TileData[0 * 5 + 2].TileStatusArguments.TileStatusType = TileStatusTypes.LichTransitionPortal;
        var pairing = BootScene.Asset<FloorPairingData>("Lich Grab Floor");
        pairing.FloorPlan = plan;
        pairing.EnemySquad = BootScene.Asset<EnemySquad>("Lich Grab Floor");
        pairing.EnemySquad.Collection.Add(new EnemySquad.EnemySquadEntry { EnemyType = data.EnemyTypes[EnemyType.LichCrystalStand], Count = 1 });
        return pairing;
    }

    static FoundreaPositionData Position(BootScene scene, GameObject boss, string name)
    {
        var position = BootScene.Add<FoundreaPositionData>(scene.Prefab("Position " + name, boss.transform));
        var tag = "foundrea." + name + ".";
        position.RootTag = tag + "root";
        position.BodyTag = tag + "body";
        position.SpoutAttackTag = tag + "spout";
        position.JabRoot = tag + "jabroot";
        position.JabBody = tag + "jabbody";
        position.JabAttack = tag + "jab";
        position.LeftArmSlam = tag + "leftslam";
        position.LeftArmSweep = tag + "leftsweep";
        position.RightArmSlam = tag + "rightslam";
        position.RightArmSweep = tag + "rightsweep";
        return position;
    }

    /// <summary>
    /// Lays out a boss's floor: 7 x 7, the player's spawn at the bottom middle, the post-boss
    /// pickup on the left edge, where a slide down that edge takes it, the exit the boss's death
    /// reveals in a near corner, and the tiles tagged with the places the boss asks for.
    /// </summary>
    public static void BossFloor(FloorPlan plan)
    {
        plan.Rows = 7;
        plan.Columns = 7;
        plan.TileData = new TileSeedInfo[49];
        for (int i = 0; i < plan.TileData.Length; i++)
            plan.TileData[i] = Engine.FillSerializedDefaults(new TileSeedInfo { Enabled = true, Type = TileSeedType.NORMAL });
        plan.TileData[6 * 7 + 3].Type = TileSeedType.PLAYER_SPAWN;
        plan.TileData[6 * 7 + 6].Type = TileSeedType.EXIT;
        plan.TileData[6 * 7 + 6].ExitArguments.ExitType = ExitType.Hidden;
        Tag(plan, "PostBossPickupSpawn", 3, 0, 1, 1);
        Tag(plan, "Boss.Spawn", 2, 2, 3, 3);
        switch (plan.EndBlockBossData.Name)
        {
            case "Warden":
                // A gap where a slide up the left edge stops at 2,0, in line with its first place,
                // which no other slide across the empty floor passes.
                plan.TileData[1 * 7 + 0].Type = TileSeedType.EMPTY;
                Tag(plan, "warden.pos.1", 1, 1, 2, 2);
                Tag(plan, "warden.pos.2", 1, 4, 2, 2);
                Tag(plan, "warden.pos.3", 4, 1, 2, 2);
                Tag(plan, "warden.pos.4", 4, 4, 2, 2);
                break;
            case "Foundrea":
                // Foundrea's body on the far row, centred on column 1, 3 or 5; in front of it the
                // jab, the arm slams and sweeps either side, and the geyser down its column.
                foreach (var (name, c) in new[] { ("left", 1), ("middle", 3), ("right", 5) })
                {
                    var tag = "foundrea." + name + ".";
                    Tag(plan, tag + "root", 0, c, 1, 1);
                    Tag(plan, tag + "body", 0, c - 1, 1, 3);
                    Tag(plan, tag + "jabroot", 1, c, 1, 1);
                    Tag(plan, tag + "jabbody", 1, c - 1, 1, 3);
                    Tag(plan, tag + "jab", 2, c - 1, 1, 3);
                    Tag(plan, tag + "spout", 2, c, 5, 1);
                    Tag(plan, tag + "leftslam", 2, Math.Max(0, c - 2), 2, c - Math.Max(0, c - 2));
                    Tag(plan, tag + "leftsweep", 2, 0, 1, c);
                    Tag(plan, tag + "rightslam", 2, c + 1, 2, Math.Min(6, c + 2) - c);
                    Tag(plan, tag + "rightsweep", 2, c + 1, 1, 6 - c);
                }
                Tag(plan, "foundrea.debris.1", 4, 0, 2, 3);
                Tag(plan, "foundrea.debris.2", 4, 4, 2, 3);
                break;
            case "Panopticon":
                // Gaps where a slide stops in line with its body: at 2,0 up the left edge and at
                // 0,4 along the far edge.
                plan.TileData[1 * 7 + 0].Type = TileSeedType.EMPTY;
                plan.TileData[0 * 7 + 5].Type = TileSeedType.EMPTY;
                // In front of its body (the middle 3 x 3) along each diagonal: NorthWest lowers
                // the row, SouthEast raises it, NorthEast lowers the column, SouthWest raises it;
                // and the ring of tiles around its body.
                Tag(plan, "panopticon.gaze.NorthWest", 0, 2, 2, 3);
                Tag(plan, "panopticon.gaze.SouthEast", 5, 2, 2, 3);
                Tag(plan, "panopticon.gaze.NorthEast", 2, 0, 3, 2);
                Tag(plan, "panopticon.gaze.SouthWest", 2, 5, 3, 2);
                // A stalk breaks each tile it rises on: three tiles of the ring, on the side of
                // each gaze area, leaving whole the lanes from 2,0 and 0,4 to its body and on from
                // 1,4 to the right edge, so that with any of them and the body's tiles broken,
                // every tile left still slides to the post-boss pickup and to the exit.
                Tag(plan, "panopticon.stalks.NorthWest", 1, 1, 1, 3);
                Tag(plan, "panopticon.stalks.NorthEast", 3, 1, 3, 1);
                Tag(plan, "panopticon.stalks.SouthEast", 5, 2, 1, 3);
                Tag(plan, "panopticon.stalks.SouthWest", 2, 5, 3, 1);
                Tag(plan, "panopticon.gas", 1, 1, 1, 5);
                Tag(plan, "panopticon.gas", 5, 1, 1, 5);
                Tag(plan, "panopticon.gas", 2, 1, 3, 1);
                Tag(plan, "panopticon.gas", 2, 5, 3, 1);
                break;
            case "Lich":
                // Gaps where a slide stops below each of the Lich's places: at 6,1 from the left
                // corner, at 5,5 from the right edge and at 6,3 from 6,5 below that.
                plan.TileData[6 * 7 + 2].Type = TileSeedType.EMPTY;
                plan.TileData[5 * 7 + 4].Type = TileSeedType.EMPTY;
                // Off stage: the far corner, a gap with gaps on both lanes beside it, so no slide
                // stops next to it.
                plan.TileData[0 * 7 + 0].Type = TileSeedType.EMPTY;
                plan.TileData[0 * 7 + 1].Type = TileSeedType.EMPTY;
                plan.TileData[1 * 7 + 0].Type = TileSeedType.EMPTY;
                Tag(plan, "lich.none", 0, 0, 1, 1);
                Tag(plan, "lich.none.bonk", 2, 0, 1, 1);
                // Each place on the stage, the bonk landing in front of it and the quake's rocks
                // either side of that.
                foreach (var (name, c) in new[] { ("left", 1), ("center", 3), ("right", 5) })
                {
                    Tag(plan, "lich." + name, 1, c, 1, 1);
                    Tag(plan, "lich." + name + ".bonk", 2, c, 1, 1);
                    Tag(plan, "lich." + name + ".rocks", 2, c - 1, 1, 1);
                    Tag(plan, "lich." + name + ".rocks", 2, c + 1, 1, 1);
                }
                Tag(plan, "boss.finalphase.player.landing", 4, 3, 1, 1);
                Tag(plan, "boss.finalphase.stage.reduction", 0, 0, 1, 7);
                Tag(plan, "boss.Pos.1.finalphase.breaktiles", 5, 0, 1, 3);
                break;
        }
    }

    static void Tag(FloorPlan plan, string tag, int row, int column, int rows, int columns)
    {
        for (int r = row; r < row + rows; r++)
            for (int c = column; c < column + columns; c++)
                plan.TileData[r * plan.Columns + c].Tags.Add(tag);
    }

    /// <summary>
    /// The boss health bar the playing HUD clones: a tweened frame around the bar module.
    /// </summary>
    static GameObject HealthBar(BootScene scene)
    {
        var bar = scene.UiPrefab("Boss Health Bar");
        BootScene.Add<DG.Tweening.DOTweenAnimation>(bar);
        var module = BootScene.Add<BossHealthBarModule>(bar);
        module.HealthSlider = BootScene.Add<UnityEngine.UI.Slider>(scene.UiPrefab("Slider", bar.transform));
        module.HealthNumberText = BootScene.Add<UnityEngine.UI.Text>(scene.UiPrefab("Number", bar.transform));
        module.ShakeRectTransform = (RectTransform)bar.transform;
        module.BloodSplaterGameObject = scene.UiPrefab("Blood", bar.transform);
        module.PortraitImage = BootScene.Add<UnityEngine.UI.Image>(scene.UiPrefab("Portrait", bar.transform));
        module.PortraitSprites = new[] { new Sprite { name = "Portrait 1" }, new Sprite { name = "Portrait 2" }, new Sprite { name = "Portrait 3" }, new Sprite { name = "Portrait 4" } };
        return bar;
    }

    /// <summary>
    /// Gives the inspector fields of a boss part that are still empty their plainest working value:
    /// ability parts beside it, blank children for its anchors and graphics, blank assets and effects.
    /// </summary>
    static void Fill(BootScene scene, GameData data, Component part, int depth)
    {
        var root = part.gameObject;
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        for (var type = part.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (var field in type.GetFields(flags))
            {
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                    continue;
                var fieldType = field.FieldType;
                var value = field.GetValue(part);
                if (fieldType == typeof(EffectFactory.Effect))
                {
                    if (value == null || ((EffectFactory.Effect)value).Prefab == null)
                        field.SetValue(part, data.Effect());
                    continue;
                }
                if (!typeof(UnityEngine.Object).IsAssignableFrom(fieldType) || (value as UnityEngine.Object) != null || fieldType.IsAbstract)
                    continue;
                // Set in play: actors the fight spawns, the health bar the HUD spawns, and a Lich
                // ability's gems, given by its caster.
                if (typeof(GridActorController).IsAssignableFrom(fieldType) || fieldType == typeof(BossHealthBarModule)
                    || (part is LichBossAbility && fieldType == typeof(LichGemController)))
                    continue;

                object made = null;
                if (fieldType == typeof(Transform))
                    made = scene.Prefab(field.Name, root.transform).transform;
                else if (fieldType == typeof(GameObject))
                    made = field.Name.EndsWith("Prefab") ? scene.Prefab(part.name + " " + field.Name) : scene.Prefab(field.Name, root.transform);
                else if (fieldType == typeof(Health))
                    made = root.GetComponent<Health>();
                else if (fieldType == typeof(SpineAnimationController))
                    made = Actors.Animation(scene, scene.Prefab(field.Name, root.transform).transform);
                else if (fieldType == typeof(PlayerPropertyData))
                    made = data.PlayerProperties;
                else if (typeof(ScriptableObject).IsAssignableFrom(fieldType) && fieldType != typeof(EnemyTypeData) && fieldType != typeof(FloorPairingData))
                    made = ScriptableObject.CreateInstance(fieldType);
                else if (fieldType == typeof(AnimationClip) || fieldType == typeof(AudioClip) || fieldType == typeof(Texture) || fieldType == typeof(Sprite))
                    made = Activator.CreateInstance(fieldType);
                else if ((typeof(Ability).IsAssignableFrom(fieldType) || typeof(BossAbility).IsAssignableFrom(fieldType)) && !field.Name.EndsWith("Prefab"))
                {
                    var ability = BootScene.Add(root, fieldType);
                    made = ability;
                    Fill(scene, data, ability, depth + 1);
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && depth < 3)
                {
                    var holder = field.Name.EndsWith("Prefab") ? scene.Prefab(part.name + " " + field.Name) : scene.Prefab(field.Name, root.transform);
                    var component = BootScene.Add(holder, fieldType);
                    made = component;
                    Fill(scene, data, component, depth + 1);
                }
                if (made != null)
                    field.SetValue(part, made);
            }
        }
    }
}
