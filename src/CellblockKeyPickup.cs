/*
 * Handles the cellblock key. For the player it spawns a key effect tinted to the cellblock colour
 * and plays a pickup sound. An enemy returns early and never reaches the base handling.
 */
using UnityEngine;
using Assets.Scripts.Utilites;

/// <summary>
/// Used by player.
/// </summary>
public class CellblockKeyPickup : PickupBase
{
    public override PickupItemType PickupItemType => PickupItemType.Key;

    public override void ActorAquirePickup(IInventoryHolder actor)
    {
        if (!ShouldRegisterPickup(actor))
        {
            return;
        }

        if (actor is GridEnemyController)
        {
            // enemies cannot normally use the cellblock key
            return;
        }
        else if (actor is GridPlayerController)
        {
            EffectFactory.Instance.KeyPickupEffect.Spawn(transform.position).SetColorToCellBlock();
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.ItemPickedup);
        }

        // Enemies return before this; the player and any other actor type reach it.
        base.ActorAquirePickup(actor);
    }
}
