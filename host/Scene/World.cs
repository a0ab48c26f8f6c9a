/*
 * The objects that build and run the grid world: floors and cellblocks, the tile, actor, effect
 * and doodad factories, enemy spawning, loot and difficulty, turns and their execution pools,
 * navigation, portals, perks, potions, buffs, light, focus and the background effects.
 */
using System.Reflection;
using UnityEngine;

public static class World
{
    /// <summary>
    /// Attaches each world component to its named scene object and fills its fields from
    /// scene.Data, scene prefabs and fixed values. Most steps stand alone, but some order matters:
    /// the effect fields are filled before the combat text asset gets its components, and the perk
    /// and potion book prefabs are made before their book objects are read.
    /// </summary>
    public static void Build(BootScene scene)
    {
        var data = scene.Data;

        var floors = BootScene.Add<FloorController>(scene.Object("FloorController"));
        floors.FloorContainerTransform = scene.Object("Floors").transform;
        floors.FloorTemplateAsset = FloorTemplate(scene);

        var cellBlocks = BootScene.Add<CellBlockController>(scene.Object("CellBlockController"));
        cellBlocks.Blocks.AddRange(data.CellBlocks);
        cellBlocks.LoadedFloorPairingData.AddRange(data.FloorPairings);

        // ToArray copies the list into a new array, so later changes to data.CellBlockAssets do
        // not reach the factory.
        BootScene.Add<CellBlockAssetFactory>(scene.Object("CellBlockAssetFactory")).CellBlockAssetData = data.CellBlockAssets.ToArray();

        var tileFactory = BootScene.Add<TileFactory>(scene.Object("TileFactory"));
        tileFactory.NormalTilePrefab = data.Tiles.Normal;
        tileFactory.CreditsTilePrefab = data.Tiles.Credits;
        // The telegraph and shockwave prefabs are bare objects carrying only their effect
        // component, made by Blank.
        tileFactory.TelegraphPrefab = Blank(scene, "Telegraph", typeof(Telegraph));

        BootScene.Add<TileEffectFactory>(scene.Object("TileEffectFactory")).PlungeShockwavePrefab = Blank(scene, "PlungeShockwave", typeof(ShockwaveEffect));
        BootScene.Add<DodadFactory>(scene.Object("DodadFactory"));

        var actors = BootScene.Add<ActorFactory>(scene.Object("ActorFactory"));
        actors.PlayerAvatars.AddRange(data.Avatars);
        actors.PickupItems.AddRange(data.PickupItems);
        actors.PlayerSpawnAnchor = scene.Object("PlayerSpawnAnchor").transform;
        actors.PlayerIndicatorAsset = scene.Prefab("PlayerIndicator");
        actors.EnemyIndicatorAsset = scene.Prefab("EnemyIndicator");
        actors.CellblockKeyPickupPrefab = (CellblockKeyPickup)Actors.Prefab(scene, "CellblockKey", typeof(CellblockKeyPickup));
        actors.DestructableObjectPrefab = Actors.Prefab(scene, "Destructable", typeof(DestructableInanimateGridActor)).gameObject;
        // The first pickup item of type Potion supplies this asset, so data.PickupItems needs a
        // Potion entry for this line to succeed. The Key lookup at the end of Build has the same
        // need.
        actors.PotionPickupPrefab = data.PickupItems.Find(p => p.PickupType == PickupItemType.Potion).GridAsset;
        actors.PerkLookupActorPrefab = Actors.Prefab(scene, "PerkLookup", typeof(PerkUnlockableActor)).gameObject;
        actors.PotionLookupActorPrefab = Actors.Prefab(scene, "PotionLookup", typeof(PotionUnlockableLookupActor)).gameObject;
        // The perk book stands on two tiles: its own and the one to the left of its spawn direction,
        // NorthWest, which the grid has built before it.
        var perkBook = actors.PerkLookupActorPrefab.GetComponent<PerkUnlockableActor>();
        perkBook.SpawnDirection = Direction.NorthEast;
        // The book object is whatever object holds the prefab's Graphic, so Graphic must already
        // be set on the prefab that Actors.Prefab returned.
        perkBook.BookGameObject = perkBook.Graphic.gameObject;
        var potionBook = actors.PotionLookupActorPrefab.GetComponent<PotionUnlockableLookupActor>();
        potionBook.BookGameObject = potionBook.Graphic.gameObject;
        actors.PerkDepositActorPrefab = Actors.Prefab(scene, "PerkDeposit", typeof(PerkDepositActor)).gameObject;
        actors.PerkWithdrawlActorPrefab = Actors.Prefab(scene, "PerkWithdrawl", typeof(PerkWithdrawlActor)).gameObject;
        actors.StreakLearderboardActorPrefab = Actors.Prefab(scene, "StreakLeaderboard", typeof(StreakLeaderBoardInvocationActor)).gameObject;
        actors.CagedPrisonerActorPrefab = Actors.Prefab(scene, "CagedPrisoner", typeof(CagedPrisonerActor)).gameObject;
        actors.ThrowingSpearPrefab = scene.Prefab("ThrowingSpear").transform;

        var effects = BootScene.Add<EffectFactory>(scene.Object("EffectFactory"));
        // Reflection fills the factory. Each public instance field of type EffectFactory.Effect
        // gets its own data.Effect() result, and each GameObject field gets the prefab named after
        // the field. For example, ScrollingCombatTextAsset, as a GameObject field, gets
        // scene.Prefab("ScrollingCombatTextAsset"). Fields of other types are left as they are.
        foreach (var field in typeof(EffectFactory).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType == typeof(EffectFactory.Effect))
                field.SetValue(effects, data.Effect());
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(effects, scene.Prefab(field.Name));
        }
        // These lines need the loop above to have set ScrollingCombatTextAsset. The Text goes on
        // first, then ScrollingCombatText, whose canvasGroup is a CanvasGroup added to the same
        // object.
        BootScene.Add<UnityEngine.UI.Text>(effects.ScrollingCombatTextAsset);
        BootScene.Add<ScrollingCombatText>(effects.ScrollingCombatTextAsset).canvasGroup = BootScene.Add<CanvasGroup>(effects.ScrollingCombatTextAsset);

        BootScene.Add<EnemySpawnData>(scene.Object("EnemySpawnData")).EnemySquads = data.Squads.ToArray();
        var loot = BootScene.Add<LootTableController>(scene.Object("LootTableController"));
        // The three drop weights total 100: Health and Potion 40 each, and Armor 20, half the
        // weight of either.
        loot.PossibleLoot = new[]
        {
            new LootTableController.LootEntry { PickupType = PickupItemType.Health, DropWeight = 40 },
            new LootTableController.LootEntry { PickupType = PickupItemType.Armor, DropWeight = 20 },
            new LootTableController.LootEntry { PickupType = PickupItemType.Potion, DropWeight = 40 },
        };
        BootScene.Add<DifficultyController>(scene.Object("DifficultyController"));

        var turns = scene.Object("TurnController");
        var turnController = BootScene.Add<TurnController>(turns);
        // A flat curve: it evaluates to 1 everywhere from 0 to 1, so the enemy turn rate does not
        // vary along it. The portal speed curve below is built the same way.
        turnController.EnemyTurnRateCurve = AnimationCurve.Linear(0, 1, 1, 1);
        // The blocking-action pool shares the TurnController's object, while the ability and
        // movement pools each get an object of their own.
        turnController.BlockingActionExecutionPool = BootScene.Add<ActorActionExecutionPool>(turns);
        BootScene.Add<AbilityExecutionPool>(scene.Object("AbilityExecutionPool"));
        BootScene.Add<MovementExecutionPool>(scene.Object("MovementExecutionPool"));
        BootScene.Add<AStarNavigationV2>(scene.Object("AStarNavigationV2"));
        BootScene.Add<PortalController>(scene.Object("PortalController")).TravelDistanceSpeedCurve = AnimationCurve.Linear(0, 1, 1, 1);

        var perks = BootScene.Add<PerkStore>(scene.Object("PerkStore"));
        perks.PerkPool.AddRange(data.Perks);
        perks.PerkSelectionCount = 3;
        // The gained and lost notifications come from identical calls, with the same module type
        // and the Unlockable notification type.
        perks.PerkGainedNotificationPrefab = Ui.Notification<PerkNotificationModule>(scene, NotificationController.NotifcationType.Unlockable);
        perks.PerkLostNotificationPrefab = Ui.Notification<PerkNotificationModule>(scene, NotificationController.NotifcationType.Unlockable);

        var potions = BootScene.Add<PotionStore>(scene.Object("PotionStore"));
        potions.PotionAssets.AddRange(data.Potions);
        potions.MovingPotionUiPrefab = scene.UiPrefab("MovingPotionUi").transform;
        potions.MovingPotionWorldPrefab = scene.Prefab("MovingPotionWorld").transform;

        BootScene.Add<BuffController>(scene.Object("BuffController"));
        BootScene.Add<LightController>(scene.Object("LightController"));
        // An identity curve from (0,0) to (1,1): it returns its input for inputs from 0 to 1, so
        // 0.25 gives 0.25.
        BootScene.Add<FocusController>(scene.Object("FocusController")).Curve = AnimationCurve.Linear(0, 0, 1, 1);
        BootScene.Add<ColorManager>(scene.Object("ColorManager"));
        BootScene.Add<ComboTracker>(scene.Object("ComboTracker"));
        var background = BootScene.Add<FloatingBackgroundTilesController>(scene.Object("FloatingBackgroundTilesController"));
        background.DoodadContainer = scene.Object("Doodads").transform;
        background.Prefabs.Add(scene.Prefab("BackgroundTile"));
        var fallStreak = scene.Object("FallStreakEffect");
        // The ParticleSystem is added to the same object before FallStreakEffect.
        BootScene.Add<ParticleSystem>(fallStreak);
        BootScene.Add<FallStreakEffect>(fallStreak);
        BootScene.Add<ItemManager>(scene.Object("ItemManager"));
        BootScene.Add<PrefabController>(scene.Object("PrefabController")).KeyPickupAsset = data.PickupItems.Find(p => p.PickupType == PickupItemType.Key).GridAsset;
    }

    /// <summary>
    /// The floor template: Grid, FloorInfo and FloorSwitchController, tagged "Floor".
    /// </summary>
    static GameObject FloorTemplate(BootScene scene)
    {
        // The prefab named Floor becomes the template. The Grid added below has its private angle
        // field set through reflection, and that line throws if Grid has no such instance field.
        var floor = scene.Prefab("Floor");
        floor.tag = "Floor";
        // The angle between the two lanes (rows and columns) as drawn: isometric, lanes about 22.5
        // degrees off the horizontal, as Datatypes' direction vectors and GridMarker draw them.
        typeof(Grid).GetField("angle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(BootScene.Add<Grid>(floor), 135f);
        BootScene.Add<FloorSwitchController>(floor);
        BootScene.Add<FloorInfo>(floor);
        return floor;
    }

    /// <summary>
    /// Makes the named prefab, adds one component of the given type to it, and returns the object
    /// rather than the component.
    /// </summary>
    static GameObject Blank(BootScene scene, string name, System.Type type)
    {
        var go = scene.Prefab(name);
        BootScene.Add(go, type);
        return go;
    }
}
