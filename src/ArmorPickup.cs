/*
 * Handles an actor collecting armor. An enemy gets an inventory item spawned from the armor pickup
 * data. The player gets a pickup sound and a GiveArmor message for one point. Both then continue
 * into the base pickup handling.
 */
using UnityEngine;
using Assets.Scripts.Utilites;

/// <summary>
/// Usable by both player or creature
/// </summary>
public class ArmorPickup : PickupBase
{
    public override PickupItemType PickupItemType => PickupItemType.Armor;

    public override void ActorAquirePickup(IInventoryHolder actor)
    {
        if (!ShouldRegisterPickup(actor))
        {
            return;
        }

        if (actor is GridEnemyController)
        {
            var asset = Singleton<ActorFactory>.Instance.GetPickupData(PickupItemType.Armor).InventoryAsset;
            SpawnAndGiveInventoryItem(asset, actor);
        }
        else if (actor is GridPlayerController)
        {
            AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.ArmorPickup);
            MessageController.SendMessage("GiveArmor", new object[] { GameInfo.Player, 1 });
        }

        // Reached for any actor type that passed the early check, after its type-specific
        // handling.
        base.ActorAquirePickup(actor);
    }
}
