/*
 * Creates game actors from prefabs plus data assets. The player is built from avatar data at the
 * spawn anchor. Enemies, placed props and pickups are instantiated, configured and then bound to a
 * grid tile through Initialize. Dropped pickups first play a jump animation from their spawn point
 * and attach to their tile only after landing. Lookup helpers map pickup and placed-object types
 * to prefabs and return null when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ActorFactory : Singleton<ActorFactory>
{
    public List<PlayerAvatarData> PlayerAvatars;

    public CellblockKeyPickup CellblockKeyPickupPrefab;

    [Header("Locators")]
    public GameObject PlayerIndicatorAsset;

    public GameObject EnemyIndicatorAsset;

    [Header("Placed Grid Object")]
    public GameObject DestructableObjectPrefab;

    public GameObject PotionPickupPrefab;

    public GameObject PerkLookupActorPrefab;

    public GameObject PotionLookupActorPrefab;

    public GameObject PerkDepositActorPrefab;

    public GameObject PerkWithdrawlActorPrefab;

    public GameObject CagedPrisonerActorPrefab;

    public GameObject StreakLearderboardActorPrefab;

    public Transform PlayerSpawnAnchor;

    public List<PickupItemData> PickupItems;

    public Transform ThrowingSpearPrefab;

    public float DropItemAnimationDuration = .3f;

    public float DropItemJumpHeightPerUnitDistance = 6f;

    public GridPlayerController SpawnPlayer( PlayerAvatarData playerAvatarData )
    {
        // Spawned at PlayerSpawnAnchor with no rotation, and the avatar data's starting stats are
        // copied onto the controller before it is returned.
        var instanceObj = Instantiate( playerAvatarData.Prefab, PlayerSpawnAnchor.position, Quaternion.identity );

        var player = instanceObj.GetComponent<GridPlayerController>();

        player.BaseAttackPower = playerAvatarData.BaseAttack;
        player.BaseRange = playerAvatarData.BaseRange;
        player.StartingMaxHealth = playerAvatarData.StartingMaxHp;
        player.StartingArmorValue = playerAvatarData.StartingArmor;
        player.CheatDeathChances = playerAvatarData.StartingCheatDeathChances;
        player.AvatarData = playerAvatarData;

        return player;
    }

    public static ActorBase SpawnActor( EnemyTypeData actorData, IOccupiable space, bool tiggerEvents = true, bool force = false, Action<Transform> actorEntrance = null )
    {
        // Disabled enemy types and types with no prefab yield null, so callers must handle a
        // missing actor.
        if ( !actorData.Enabled )
        {
            Logger.Debug( string.Format( "Not spawning {0}, it is disabled", actorData.name ) );
            return null;
        }

        if ( actorData.Prefab == null )
        {
            Logger.Error( string.Format( "Tried to spawn {0} but it did not have a defined enemy prefab.", actorData.name ) );

            return null;
        }

        var gameObject = Instantiate( actorData.Prefab );

        var actor = gameObject.GetComponent< ActorBase >();

        // Loot value and name are assigned before Initialize, so they are already in place while
        // the actor sets itself up on its space.
        actor.LootSpawnPointValue = actorData.LootSpawnValue;
        gameObject.name = actorData.Name;
        actor.Initialize( space, actorData, actorEntrance);
        return actor;
    }

    public ActorBase Spawn( PlacedObjectType type, TileBase tile )
    {
        var prop = GetPlacedObjectPrefab(type);

        // Types with no mapped prefab (see GetPlacedObjectPrefab) return null instead of
        // instantiating anything.
        if ( prop == null )
            return null;

        var obj = Instantiate( prop ).GetComponent< ActorBase >();

        obj.Initialize( tile, null );

        return obj;
    }

    public ActorBase SpawnPotionPickup(PotionType potionType, TileBase tile)
    {
        var prop = PotionPickupPrefab;

        var obj = Instantiate(prop).GetComponent<PotionPickup>();

        // The drink count is the store modifier plus one. For example, a modifier of 2 gives 3
        // drinks.
        obj.InitPotion( potionType, Singleton<PerkStore>.Instance.PotionDrinkCountModifier + 1 );

        obj.Initialize( tile, null );

        return obj;
    }

    public IEnumerator SpawnPickup( PickupItemType pickupType, TileBase tile, Vector3 spawnPosition, float delay = 0 )
    {
        // The delay uses WaitTimeScaleIndependent. With the default of 0, the pickup spawns after
        // that single yield.
        yield return new WaitTimeScaleIndependent( delay );

        var gridPrefab = GetPickupData(pickupType).GridAsset;

        var obj = Instantiate(gridPrefab, spawnPosition, Quaternion.identity);

        var pickup = obj.GetComponent<PickupBase>();

        // The arc height grows linearly with distance. For example, a distance of 6.83898 gives
        // 6.83898 / 3.41949 = 2, times the default 6 = 12.
        var jumpHeight = (Vector3.Distance(spawnPosition, tile.StandPosition) / 3.41949f) *
                         DropItemJumpHeightPerUnitDistance;

        AudioHelper.PlaySfx( GameInfo.SfxLibrary.MediumAttackWiff );

        // A single jump to the tile's stand position over DropItemAnimationDuration. The coroutine
        // waits for the tween to finish.
        yield return pickup.transform.DOJump(tile.StandPosition, jumpHeight, 1,
                       DropItemAnimationDuration)
                   .WaitForCompletion();

        // Bound to the tile only after landing, so the pickup joins the grid at its final
        // position.
        pickup.Initialize( tile, null );
    }

    public PickupItemData GetPickupData(PickupItemType pickupType)
    {
        // Returns null when no entry has the requested type.
        return PickupItems.FirstOrDefault(p => p.PickupType == pickupType);
    }

    public GameObject GetPlacedObjectPrefab(PlacedObjectType type)
    {
        PickupItemData pickup = null;

        // Pickup types resolve through PickupItems to their GridAsset. Every other listed type
        // returns a prefab field directly, and unlisted types return null.
        switch (type)
        {
            case PlacedObjectType.FloorKey_Pickup:
                pickup = GetPickupData( PickupItemType.Key );
                break;
            case PlacedObjectType.HealthRecovery_Pickup:
                pickup = GetPickupData( PickupItemType.Health );
                break;
            case PlacedObjectType.Potion_Pickup:
                pickup = GetPickupData( PickupItemType.Potion );
                break;
            case PlacedObjectType.Armor_Pickup:
                pickup = GetPickupData( PickupItemType.Armor );
                break;
            case PlacedObjectType.Destructable_Object:
                return DestructableObjectPrefab;
            case PlacedObjectType.PerkLookup:
                return PerkLookupActorPrefab;
            case PlacedObjectType.PotionLookup:
                return PotionLookupActorPrefab;
            case PlacedObjectType.PerkDeposit:
                return PerkDepositActorPrefab;
            case PlacedObjectType.PerkWithdrawl:
                return PerkWithdrawlActorPrefab;
            case PlacedObjectType.CagedPrisoner:
                return CagedPrisonerActorPrefab;
            case PlacedObjectType.StreakLeaderboard:
                return StreakLearderboardActorPrefab;
            default:
                return null;
        }

        // Covers a pickup type with no matching entry in PickupItems.
        if (pickup == null)
        {
            return null;
        }

        return pickup.GridAsset;
    }

    /// <summary>
    /// Reads the indicator assets through the singleton instance, because this method is static.
    /// Unknown types give null.
    /// </summary>
    private static GameObject GetIndicatorPrefab( ActorIndicatorType type )
    {
        switch (type)
        {
            case ActorIndicatorType.Player:
                return Singleton<ActorFactory>.Instance.PlayerIndicatorAsset;
            case ActorIndicatorType.Enemy:
                return Singleton<ActorFactory>.Instance.EnemyIndicatorAsset;
            default:
                return null;
        }
    }
}
