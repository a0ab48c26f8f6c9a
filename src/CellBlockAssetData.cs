/*
 * Per-cell-block asset set: sprite collection, color, music, tile textures, and the exit, switch
 * and trap prefabs. TileFactory reads the exit, switch and trap prefabs from the current block's
 * set. For cell block and hard-mode entrances it reads the target block's set instead. Key pickup
 * data and key visuals are kept here as well.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

[CreateAssetMenu(fileName = "Cell Block Assets", menuName = "Data/Cell Block Assets")]
public class CellBlockAssetData : ScriptableObject
{
    public CellBlockType CellBlockType;
    public tk2dSpriteCollectionData Collection;

    public Color PrimaryColor;
    public AudioClip MusicClip;

    public bool UnlockedForDemo;

    public AnimationClip HubUnlockCameraAnimation;

    public QuipCollectionData PerkVendorQuips;

    [Header("Tiles")] public Texture CrackedTileTexture;
    public List<Texture> NormalTileTextures;
    public List<Texture> TransitionTileTextures;

    /// <summary>
    /// TileFactory picks one of these by ExitType. CellBlockEnterancePrefab and
    /// HardModeEntrancePrefab are read from the destination block's set.
    /// </summary>
    public GameObject ExitTilePrefab;
    public GameObject CellBlockEnterancePrefab;
    public GameObject UnlockableFloorEntrancePrefab;
    public GameObject CharacterSelectionEntrancePrefab;
    public GameObject HardModeEntrancePrefab;
    public GameObject HiddenDoorPrefab;
    
    public List<Texture> NormalTileTops;
    public List<Texture> TileBases;

    /// <summary>
    /// PressurePlateSwitch is the only switch prefab TileFactory maps.
    /// </summary>
    [Header("Switches")] public GameObject PressurePlateSwitch;

    [Header("Traps")] public GameObject BlockerTrap;
    public GameObject DamageTrap;
    public GameObject ReverseGasTrap;
    public GameObject BreakawayTrap;

    [Header("UI")] public CellblockNotificationItemModule CellBlockNotification;

    [Header("Pickups")] public PickupItemData KeyPickup;

    [Header("Visuals")]
    public tk2dSpriteCollectionData KeyCollection;
    public Texture KeyTexture;
    public Sprite KeySprite;
}
