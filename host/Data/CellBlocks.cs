/*
 * The cellblocks in their linear order (Tutorial, Iron, Mad, Void), each a run of random tier-1
 * floors ending, after the Tutorial, on its boss's floor; Iron Blocks, the one the hub leads into
 * first, opens with the stockpile floor; and the asset set of every cellblock
 * type, None included (the menus and the hub), with the tile prefabs the floors are built from.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CellBlocks
{
    /// <summary>
    /// Adds the four cellblocks in a fixed order, and the indexer below depends on it: index 1 is
    /// IronBlocks. The tile prefabs and the per-type asset sets are built after the blocks.
    /// </summary>
    public static void Create(BootScene scene, GameData data)
    {
        // The Tutorial passes no boss floor, so its Floors holds only its three random seeds.
        data.CellBlocks.Add(Block(CellBlockType.Tutorial, 3, null));
        data.CellBlocks.Add(Block(CellBlockType.IronBlocks, 3, Floors.BossFloor(data, "Foundrea")));
        // Index 1 is the IronBlocks block added on the line above. Moving or inserting an Add
        // before it would put the stockpile floor on another block.
        data.CellBlocks[1].StockPileFloor = Floors.Stockpile(data);
        data.CellBlocks.Add(Block(CellBlockType.MadBlocks, 3, Floors.BossFloor(data, "Panopticon")));
        data.CellBlocks.Add(Block(CellBlockType.VoidBlocks, 3, Floors.BossFloor(data, "Warden")));

        // One Tiles object is built and stored on data before the loop. Every asset set below
        // takes its prefabs from it, so all cellblock types share the same tile prefab objects.
        var tiles = data.Tiles = new Tiles(scene, data);
        // Builds one asset set per enum value, in the order Enum.GetValues returns them, including
        // values that have no CellBlock above.
        foreach (CellBlockType type in System.Enum.GetValues(typeof(CellBlockType)))
            data.CellBlockAssets.Add(Assets(scene, data, tiles, type));
    }

    /// <summary>
    /// Random seeds come first and the boss seed last. With randomFloors 3, IronBlocks gets four
    /// entries, the boss floor at index 3; a null boss floor adds nothing.
    /// </summary>
    static CellBlock Block(CellBlockType type, int randomFloors, FloorPairingData bossFloor)
    {
        var block = BootScene.Asset<CellBlock>(type.ToString());
        block.CellBlockType = type;
        for (int i = 0; i < randomFloors; i++)
        {
            block.Floors.Add(Engine.FillSerializedDefaults(new SeedData
            {
                FloorPairingType = FloorSeedDataType.Random,
                RandomDifficultyTier = Floors.Tier
            }));
        }
        if (bossFloor != null)
        {
            block.Floors.Add(Engine.FillSerializedDefaults(new SeedData
            {
                FloorPairingType = FloorSeedDataType.Authored,
                AuthoredFloorPairing = bossFloor
            }));
        }
        return block;
    }

    /// <summary>
    /// Every asset name starts with the type's name, so the IronBlocks set's clip is "IronBlocks
    /// Music". The two sprite collections sit on their own objects under the inactive prefab root.
    /// </summary>
    static CellBlockAssetData Assets(BootScene scene, GameData data, Tiles tiles, CellBlockType type)
    {
        var name = type.ToString();
        var assets = BootScene.Asset<CellBlockAssetData>(name + " Assets");
        assets.CellBlockType = type;
        assets.Collection = BootScene.Add<tk2dSpriteCollectionData>(scene.Prefab(name + " Sprites"));
        assets.KeyCollection = BootScene.Add<tk2dSpriteCollectionData>(scene.Prefab(name + " Key Sprites"));
        assets.PrimaryColor = Color.white;
        assets.MusicClip = new AudioClip { name = name + " Music" };
        assets.HubUnlockCameraAnimation = new AnimationClip { name = name + " Unlock" };
        assets.PerkVendorQuips = Quips(name);
        assets.CrackedTileTexture = new Texture { name = name + " Cracked" };
        assets.NormalTileTextures.Add(new Texture { name = name + " Tile" });
        assets.TransitionTileTextures.Add(new Texture { name = name + " Transition" });
        assets.NormalTileTops.Add(new Texture { name = name + " Top" });
        assets.TileBases.Add(new Texture { name = name + " Base" });
        assets.KeyTexture = new Texture { name = name + " Key" };
        assets.KeySprite = new Sprite { name = name + " Key" };
        // The key pickup is found by its type in data.PickupItems, so it must already have been
        // added there (Core.Create adds it).
        assets.KeyPickup = data.PickupItems.Find(p => p.PickupType == PickupItemType.Key);
        assets.CellBlockNotification = Ui.Notification<CellblockNotificationItemModule>(scene, NotificationController.NotifcationType.Unlockable);

        // These are the same prefab objects for every cellblock type, taken from the shared Tiles
        // built in Create.
        assets.ExitTilePrefab = tiles.Exit;
        assets.CellBlockEnterancePrefab = tiles.CellBlockEntrance;
        assets.UnlockableFloorEntrancePrefab = tiles.UnlockableEntrance;
        assets.CharacterSelectionEntrancePrefab = tiles.CharacterSelectionEntrance;
        assets.HardModeEntrancePrefab = tiles.HardModeEntrance;
        assets.HiddenDoorPrefab = tiles.HiddenDoor;
        assets.PressurePlateSwitch = tiles.PressurePlate;
        assets.BlockerTrap = tiles.BlockerTrap;
        assets.DamageTrap = tiles.DamageTrap;
        assets.ReverseGasTrap = tiles.GasTrap;
        assets.BreakawayTrap = tiles.BreakawayTrap;
        return assets;
    }

    /// <summary>
    /// Each set gets two quips whose ids are shared by every cellblock; only the second is flagged
    /// as a hint.
    /// </summary>
    static QuipCollectionData Quips(string name)
    {
        var quips = BootScene.Asset<QuipCollectionData>(name + " Quips");
        quips.Quips.Add(new QuipCollectionData.Quip { Id = "quip_general_1" });
        quips.Quips.Add(new QuipCollectionData.Quip { Id = "quip_hint_1", Hint = true });
        return quips;
    }
}
