/*
 * A key pickup that marks its tile with an indicator effect. When the player takes it, it plays an
 * effect and a sound, unlocks the next floor and launches a separate key object that jumps to the
 * current floor's exit tile and then destroys itself. An enemy instead receives the key as an
 * inventory item from the factory's key pickup data.
 */
using DG.Tweening;
using UnityEngine;

public class KeyPickup : PickupBase
{
    public GameObject MovingKeyAsset;

    public float JumpDuration = 0.44f;
    public float JumpPower = 100f;
    public Ease JumpEase = Ease.Linear;

    public EffectFactory.Effect TileIndicatorEffect;

    public override PickupItemType PickupItemType { get { return PickupItemType.Key; } }

    public override void Initialize(IOccupiable space, System.Action<Transform> actorEntrance = null)
    {
        // The indicator is spawned before base.Initialize, which may consume the pickup at once if
        // an inventory holder already shares the tile.
        SpawnTileIndicator();
        base.Initialize(space, actorEntrance);
    }

    private void SpawnTileIndicator()
    {
        TileIndicatorEffect.Spawn(transform.position)
            .AttachTo(gameObject);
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
            Singleton<EffectFactory>.Instance
                .KeyPickupEffect.Spawn(transform.position)
                .SetColorToCellBlock();
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.ItemPickedup);
            FlyingKeySequence().Play();
        }
        base.ActorAquirePickup(actor);
    }

    private Sequence FlyingKeySequence()
    {
        var initialPos = transform.position;
        Vector2 targetPos = Singleton<FloorController>.Instance.CurrentFloor.ExitTile.StandPosition;
        var keyGameObject = GameObject.Instantiate(MovingKeyAsset, initialPos, Quaternion.identity);
        
        // UnlockNextFloor is called while the sequence is being built, before it plays, with the
        // same JumpDuration the jump uses.
        Singleton<FloorController>.Instance.UnlockNextFloor(JumpDuration);
        
        // The sequence makes one jump of height JumpPower over JumpDuration, then destroys the
        // flying copy. It works on its own object, so it can finish after the base class destroys
        // this pickup.
        return DOTween.Sequence()
            .Append(
                keyGameObject.transform.DOJump(targetPos, JumpPower, 1, JumpDuration)
                    .SetEase(JumpEase))
            .AppendCallback(() => GameObject.Destroy(keyGameObject));
    }


}
