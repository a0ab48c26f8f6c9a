/*
 * The data assets of the scene, created in their plainest working form. Each area fills its own
 * part (Core, Characters, Potions, Perks, Enemies, Floors, CellBlocks); the scene's objects are
 * wired to these.
 */
using System.Collections.Generic;
using localization.scriptableObjects;
using UnityEngine;

public class GameData
{
    // Core
    public GameStatsData GameStats;
    public SoundEffectsLibraryData Sfx;
    public List<PlungeText> Languages = new List<PlungeText>();
    public ComicSequenceData IntroComic;
    public List<ComicStore.ComicInstance> Comics = new List<ComicStore.ComicInstance>();
    public CreditsData Credits;
    public List<PickupItemData> PickupItems = new List<PickupItemData>();
    public Dictionary<InputKeyEntryData.InputType, InputKeyEntryData> InputKeys = new Dictionary<InputKeyEntryData.InputType, InputKeyEntryData>();
    public GameObject BlankEffect;
    public Tiles Tiles;

    // Characters
    public PlayerPropertyData PlayerProperties;
    public List<PlayerAvatarData> Avatars = new List<PlayerAvatarData>();

    // Items
    public List<PotionData> Potions = new List<PotionData>();
    public List<PerkData> Perks = new List<PerkData>();

    // Enemies
    public Dictionary<EnemyType, EnemyTypeData> EnemyTypes = new Dictionary<EnemyType, EnemyTypeData>();
    public List<EnemySquad> Squads = new List<EnemySquad>();
    public List<BlockBossData> Bosses = new List<BlockBossData>();

    // Floors
    public List<FloorPairingData> FloorPairings = new List<FloorPairingData>();
    public FloorPairingData HubFloor;
    public List<CellBlock> CellBlocks = new List<CellBlock>();
    public List<CellBlockAssetData> CellBlockAssets = new List<CellBlockAssetData>();

    public static GameData Create(BootScene scene)
    {
        var data = new GameData();
        Core.Create(scene, data);
        global::Potions.Create(scene, data);
        global::Perks.Create(scene, data);
        Characters.Create(scene, data);
        Enemies.Create(scene, data);
        Floors.Create(scene, data);
        global::CellBlocks.Create(scene, data);
        return data;
    }

    /// <summary>
    /// A blank effect recipe: spawns the blank effect prefab.
    /// </summary>
    public EffectFactory.Effect Effect()
    {
        return new EffectFactory.Effect { Prefab = BlankEffect };
    }
}
