/*
 * A health pickup, tinted at Awake, that gives an enemy an inventory item built from the factory's
 * health pickup data. For the player, it sends a "RecoverHealth" message instead. In both cases
 * the base class then consumes the pickup.
 */
using UnityEngine;

public class HealthRecoveryPickup : PickupBase
{
    public Color PickupColor;

    public override PickupItemType PickupItemType { get { return PickupItemType.Health; } }

    protected override void Awake()
    {
        base.Awake();
        // PickupBase.Initialize later calls SetColor again with the cell-block color.
        gameObject.SetColor(PickupColor);
    }

    public override void ActorAquirePickup(IInventoryHolder actor)
    {
        if (!ShouldRegisterPickup(actor))
            return;
        if (actor is GridEnemyController)
        {
            var inventoryAsset = Singleton<ActorFactory>.Instance
                .GetPickupData(PickupItemType)
                .InventoryAsset;
            SpawnAndGiveInventoryItem(inventoryAsset, actor);
        }
        else if (actor is GridPlayerController)
        {
            AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.PlayerHealthRecovery);
            // The recovery amount comes from the player controller, not from this pickup, and the
            // pickup's GameObject is passed along before the base call destroys it.
            MessageController.SendMessage("RecoverHealth", new object[] { actor, ((GridPlayerController)actor).MeatRecoveryAmount, gameObject });
        }
        base.ActorAquirePickup(actor);
    }
}
