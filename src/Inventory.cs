/*
 * Holds an actor's items as child objects of this transform and can scatter them onto the grid as
 * pickups. When the actor is killed, each droppable item, keys first, is jumped one at a time onto
 * the next closest tile. On landing it is replaced with a pickup from the actor factory and its
 * object is destroyed. Another actor can take one item, which jumps onto the taker's tile. The
 * drop tile lists and range map are rebuilt on each drop.
 */
using Assets.Scripts.Utilites;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public float PickupItemAnimationDuration = 0.3f;

    public float PickupItemAnimationYAmount = 6;

    public Vector3 AnimationOffset = new Vector3(0, 6, 0);

    public int AnimationJumpHeight = 6;

    private List<TileBase> _ValidDropTiles;

    private List<TileBase> _ItemDropTiles;

    private SortedDictionary<int, List<IOccupiable>> _RadialTiles;

    private ActorBase _Actor;

    /// <summary>
    /// Rebuilt on every read from the child components, inactive children included, so it always
    /// reflects current parenting.
    /// </summary>
    public InventoryItem[] Items => transform.GetComponentsInChildren<InventoryItem>(true);

    void Awake()
    {
        _Actor = GetComponentInParent<ActorBase>();
    }

    public T GetItem<T>()
    {
        return transform.GetComponentInChildren<T>();
    }

    public void SetVisible(bool visible)
    {
        foreach (var item in Items)
        {
            item.SetVisible(visible);
        }
    }

    public void Add(InventoryItem item)
    {
        if (item == null)
        {
            return;
        }

        item.transform.SetParent(transform);
        item.OnAddedToInventory();
    }

    public void Remove(InventoryItem item)
    {
        if (!Items.Contains(item))
        {
            Logger.Debug($"Cannot remove Item '{item.GetType().Name}', it does not exist in {transform.parent.name}'s inventory");
            return;
        }

        item.transform.SetParent(null);
        item.OnRemovedFromInventory();
    }

    public IEnumerator DropItems(IOccupiable fromSpace)
    {
        // Items already mid-drop are skipped; ordering on a bool puts key items first.
        var items = Items
            .Where(i => i.DropWhenKilled && !i.Dropping)
            .OrderByDescending(s => s is KeyInventoryItem)
            .ToList();

        if (!items.Any())
        {
            yield break;
        }

        this._ItemDropTiles = new List<TileBase>();
        this._ValidDropTiles = new List<TileBase>();

        // A tile drop source seeds its own tile, and a cell seeds its neighbouring tiles.
        if (fromSpace is TileBase)
        {
            this._ValidDropTiles.Add((TileBase)fromSpace);
        }
        else if(fromSpace is Cell)
        {
            this._ValidDropTiles.AddRange(((Cell)fromSpace).GetNeigboringTiles());
        }

        // Tiles grouped by distance from the source, consumed one per item by GetNextClosest.
        this._RadialTiles = fromSpace.GetTilesByRange();

        foreach (var item in items)
        {
            // Each drop finishes its jump animation before the next item starts.
            yield return DropItem(item);
            this.Remove(item);
        }
    }

    private IEnumerator DropItem(InventoryItem item)
    {
        var nearestTile = (TileBase)this._RadialTiles.GetNextClosest();
        // With no tile left in range, the item lands on the tile the player occupies.
        if (nearestTile == null)
        {
            yield return DropItem(item, (TileBase)GameInfo.Player.DominateSpace);
        }
        else
        {
            _ItemDropTiles.Add(nearestTile);
            // Seeds neighbours of the first landing tile, excluding tiles already used, when the
            // source gave none.
            if (this._ValidDropTiles.Count == 0)
            {
                this._ValidDropTiles.AddRange(nearestTile.GetNeighboringTiles().Except(_ItemDropTiles));
            }

            yield return DropItem(item, nearestTile);
        }
    }

    private IEnumerator DropItem(InventoryItem item, TileBase tile)
    {
        if (item.Dropping)
        {
            yield break;
        }

        item.Dropping = true;
        // A tile already holding a pickup sends the item to a random neighbouring tile instead.
        if (tile.OccupiedActors.Exists(a => a is PickupBase))
        {
            tile = tile.GetNeighboringTiles().ToList().PickRandom();
        }

        yield return item.transform.DOJump(tile.StandPosition, AnimationJumpHeight, 1, this.PickupItemAnimationDuration).WaitForCompletion();

        // Potions need their potion type to spawn the right pickup; every other item spawns by
        // pickup type alone.
        if (item.PickupType == PlacedObjectType.Potion_Pickup)
        {
            Singleton<ActorFactory>.Instance.SpawnPotionPickup(
                    ((PotionInventoryItem)item).PotionType,
                    tile);
        }
        else
        {
            Singleton<ActorFactory>.Instance.Spawn(item.PickupType, tile);
        }

        if (item != null)
        {
            Destroy(item.gameObject);
        }
    }

    public IEnumerator TakeItem(ActorBase taker)
    {
        if (!this.Items.Any() || taker.DominateSpace == null)
        {
            yield break;
        }

        // Plays the coin effect on the victim before the first item jumps to the taker.
        Singleton<EffectFactory>.Instance.Other_Coins.Spawn(_Actor.CenterOfMassOffset, _Actor.transform);
        yield return DropItem(Items.First(), (TileBase)taker.DominateSpace);
    }

    private void PlayItemMoveAnimation(Transform itemTransform, Vector3 start, Vector3 end)
    {
        itemTransform.DOLocalJump(end, PickupItemAnimationYAmount, 1, this.PickupItemAnimationDuration);
    }

    private IEnumerator PlayItemDropAnimation(Transform itemTransform, Vector3 start, Vector3 end)
    {
        yield return itemTransform.DOJump(end, PickupItemAnimationYAmount, 1, this.PickupItemAnimationDuration).WaitForCompletion();
    }

    /// <summary>
    /// Builds a three-point arc whose midpoint is raised by height: from (0,0,0) to (4,0,0) at
    /// height 6 the middle point is (2,6,0).
    /// </summary>
    private Vector3[] GetArcAnimationPath(Vector3 start, Vector3 end, float height)
    {
        return new Vector3[]{
                    start,
                    Vector3.Lerp(start, end, 0.5f) + (Vector3.up * height),
                    end,
                };
    }
}
