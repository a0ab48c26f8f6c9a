/*
 * Shows a warning marker on a tile that actors intend to hit. ShowTelegraph creates a Telegraph
 * child only when the tile has none, and later lookups find it with GetComponentInChildren. Actors
 * subscribe with a damage type and a direction. The marker destroys itself once its last
 * subscriber is gone, whether by HideTelegraph, UnSubscribe or the actor dying, and every other
 * change rebuilds the indicator effect. The extension methods are the entry points and answer
 * queries such as whether a tile is targeted or whether facing a direction avoids gaze damage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class Telegraph : MonoBehaviour
{
    /// <summary>
    /// The dictionary is keyed by actor, so each actor has one entry. A repeated Subscribe is
    /// ignored and keeps the first damage type and direction.
    /// </summary>
    private Dictionary<IGridActor, TelegraphData> _Subscribers = new Dictionary<IGridActor, TelegraphData>();

    /// <summary>
    /// Returns a fresh copy of the keys, so callers can unsubscribe while iterating it.
    /// </summary>
    public List<IGridActor> Subscribers => _Subscribers.Keys.ToList();

    public class TelegraphData
    {
        public Direction Direction;
        public DamageType DamageType;
    }

    public EffectFactory.Effect NormalDamageIndicatorEffect;
    public EffectFactory.DirectionalEffects DirectionalIndicators;

    public TileBase Tile;

    public static Telegraph Initialize(TileBase tile)
    {
        // The marker is spawned at the tile's stand position and parented to the tile, which is
        // how GetComponentInChildren finds it later. Its sprite draws one step above the tile's
        // sprite.
        GameObject newTileTarget = Instantiate(Singleton<TileFactory>.Instance.TelegraphPrefab, tile.StandPosition, Quaternion.identity);
        newTileTarget.transform.SetParent(tile.transform);

        var gridSprite = newTileTarget.GetComponentInChildren<GridSpriteController>();
        if (gridSprite != null)
        {
            gridSprite.SetSpriteDrawOrder(tile.SpriteCtrl.GetDrawOrder() + 1);
        }
        
        return newTileTarget.GetComponent<Telegraph>().Init(tile);
    }

    public Telegraph Init(TileBase tile)
    {
        Tile = tile;
        return this;
    }

    public bool HasSubscribedDamageType(DamageType damageType)
    {
        return _Subscribers.Any(s => s.Value.DamageType.Equals(damageType));
    }


    /// <summary>
    /// Destroys every child effect, then spawns one new indicator if subscribers remain, tinted
    /// with the cell block color.
    /// </summary>
    private void UpdateEffect()
    {
        //DESTROY ORPHAN VISUAL EFFECT
        foreach (Transform child in this.transform)
        {
            Destroy(child.gameObject);
        }

        if (_Subscribers.Any())
        {
            var visualEffect = EffectExtensions.Spawn(NormalDamageIndicatorEffect, this.transform.position);

            if (visualEffect != null)
            {
                visualEffect.transform.SetParent(this.transform);
                visualEffect.SetColor(Singleton<ColorManager>.Instance.GetCellBlockColor());
            }
        }

    }

    /// <summary>
    /// Follows the tile's stand position every frame, so the marker moves with the tile.
    /// </summary>
    public void Update()
    {
        if (Tile == null)
        {
            return;
        }

        transform.position = Tile.StandPosition;
    }

    public void Subscribe(IGridActor subscriber, DamageType damageType, Direction direction = Direction.None)
    {
        if (_Subscribers.ContainsKey(subscriber))
        {
            return;
        }

        _Subscribers.SafeSet(subscriber, new TelegraphData()
        {
            Direction = direction,
            DamageType = damageType,
        });

        // Hooking the dying event lets the marker drop the actor automatically.
        subscriber.OnActorDieing += OnActorDieing;

        SubcribersUpdated();
    }

    public void UnSubscribe(IGridActor subscriber)
    {
        if (!_Subscribers.ContainsKey(subscriber))
        {
            return;
        }

        _Subscribers.SafeRemove(subscriber);

        subscriber.OnActorDieing -= OnActorDieing;

        SubcribersUpdated();
    }

    /// <summary>
    /// UnSubscribe detaches the handler again, which is harmless because removing an unattached
    /// handler from a C# event does nothing.
    /// </summary>
    private void OnActorDieing(IGridActor actor)
    {
        actor.OnActorDieing -= OnActorDieing;
        UnSubscribe(actor);
        SubcribersUpdated();
    }

    /// <summary>
    /// With no subscribers left, the marker destroys its own GameObject. Otherwise the effect is
    /// rebuilt.
    /// </summary>
    private void SubcribersUpdated()
    {
        if (_Subscribers.Count == 0)
        {
            Destroy(gameObject);
            return;
        }

        UpdateEffect();
    }

    /// <summary>
    /// Returns true if any Gaze subscriber's gazer-to-tile direction differs from facingDirection.
    /// For example, if a gazer's direction toward the tile is East, an actor facing East is not
    /// harmed by it, while any other facing counts as harm. With no gaze subscribers the result is
    /// false.
    /// </summary>
    public bool WillBeHarmedByGaze(Direction facingDirection)
    {
        var gazeTargets = _Subscribers
                .Where(a => a.Value.DamageType == DamageType.Gaze)
                .Select(a => a.Key).Distinct().ToList();

        if (!gazeTargets.Any())
        {
            return false;
        }

        foreach (var gazeTarget in gazeTargets)
        {
            if (gazeTarget.DominateSpace.GetDirectionTowards(this.Tile) != facingDirection)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Iterates a copy of the keys because UnSubscribe removes entries. Each call also unhooks the
    /// death handler.
    /// </summary>
    public void OnDestroy()
    {
        foreach (var actor in new List<IGridActor>(_Subscribers.Keys))
        {
            UnSubscribe(actor);
        }
        _Subscribers.Clear();
    }
}

public static class TelegraphExtensions
{
    public static bool IsTelegraphed(this TileBase tile)
    {
        if (tile == null)
        {
            return false;
        }
        return tile.GetComponentInChildren<Telegraph>() != null;
    }

    /// <summary>
    /// Returns false when the tile has no marker. Otherwise it is true if any subscriber uses the
    /// given damage type.
    /// </summary>
    public static bool IsTargetedBy(this TileBase tile, DamageType damageType)
    {
        if (tile == null)
        {
            return false;
        }

        Telegraph telegraph = tile.GetComponentInChildren<Telegraph>();
        if (telegraph == null)
        {
            return false;
        }

        return telegraph.HasSubscribedDamageType(damageType);
    }

    public static bool WillBeHarmedByGaze(this TileBase tile, Direction facingDirection)
    {
        if (tile == null)
        {
            return false;
        }

        Telegraph telegraph = tile.GetComponentInChildren<Telegraph>();
        if (telegraph == null)
        {
            return false;
        }

        return telegraph.WillBeHarmedByGaze(facingDirection);
    }


    /// <summary>
    /// A broken tile also gives false. Subscribers is always assigned, and it is empty whenever the
    /// result is false.
    /// </summary>
    public static bool IsTelegraphed(this TileBase tile, out List<IGridActor> subscribers)
    {
        subscribers = new List<IGridActor>();
        if (tile == null || tile.Broken)
        {
            return false;
        }

        Telegraph telegraph = tile.GetComponentInChildren<Telegraph>();
        if (telegraph == null)
        {
            return false;
        }

        subscribers = telegraph.Subscribers;
        return true;
    }

    /// <summary>
    /// Skips broken or hidden tiles and a null subscriber. OnSpaceTargeted runs even when this
    /// subscriber was already on the marker.
    /// </summary>
    public static void ShowTelegraph(this TileBase tile, IGridActor subscriber, DamageType damageType = DamageType.Normal, Direction direction = Direction.None)
    {
        if (tile == null || tile.Broken || tile.Hidden || subscriber == null)
        {
            return;
        }

        var telegraph = tile.GetComponentInChildren<Telegraph>();

        if (telegraph == null)
        {
            telegraph = Telegraph.Initialize(tile);
        }

        telegraph.Subscribe(subscriber, damageType, direction);
        tile.OnSpaceTargeted();
    }

    /// <summary>
    /// Unlike ShowTelegraph, this does not skip broken or hidden tiles. OnSpaceUnTargeted runs
    /// whenever a marker exists, even if this subscriber was not on it.
    /// </summary>
    public static void HideTelegraph(this TileBase tile, IGridActor subscriber)
    {
        if (tile == null || subscriber == null)
        {
            return;
        }

        var telegraph = tile.GetComponentInChildren<Telegraph>();
        if (telegraph == null)
        {
            return;
        }

        telegraph.UnSubscribe(subscriber);
        tile.OnSpaceUnTargeted();
    }
}
