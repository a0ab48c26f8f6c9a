/*
 * One slot of a floor's grid. Grid creates a cell per row and column, and the cell then builds its
 * tile from its seed through TileFactory; a blank seed leaves the slot without a tile, a gap. The
 * cell keeps the list of actors in the slot, which its tile shares, so an actor can stand in a gap
 * too. Lane steps follow TileExtensions.GetSpaceInlane: NorthEast lowers the column, SouthWest
 * raises it, NorthWest lowers the row and SouthEast raises it. Damage, knockback and attack checks
 * and the push that makes room for a landing actor go to the tile when there is one, and to the
 * cell's own actors otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Utilites;

public class Cell : MonoBehaviour, IOccupiable, IAttackable
{
    private static readonly Vector3 StandingOffset = new Vector3(0, 0, -1);

    public int Row { get; private set; }

    public int Column { get; private set; }

    public Grid _Grid { get; private set; }

    public TileSeedInfo TileSeedData { get; private set; }

    /// <summary>
    /// Null for a gap.
    /// </summary>
    public TileBase Tile { get; private set; }

    public List<IGridActor> OccupiedActors { get; } = new List<IGridActor>();

    public object Locked { get; set; }

    public FloorInfo Floor
    {
        get { return _Grid.floorInfo; }
    }

    /// <summary>
    /// The tile's stand position, or for a gap the same offset from the cell's own position.
    /// </summary>
    public Vector3 StandPosition
    {
        get { return Tile != null ? Tile.StandPosition : transform.position + StandingOffset; }
    }

    /// <summary>
    /// Makes a cell object under the grid at the given local position.
    /// </summary>
    public static Cell Create(Grid grid, int row, int column, Vector3 localPosition)
    {
        var cellObject = new GameObject($"Cell [{row},{column}]");
        cellObject.transform.SetParent(grid.transform, false);
        cellObject.transform.localPosition = localPosition;

        var cell = cellObject.AddComponent<Cell>();
        cell._Grid = grid;
        cell.Row = row;
        cell.Column = column;
        return cell;
    }

    public void SetTile(TileSeedInfo seedInfo)
    {
        TileSeedData = seedInfo;
        Tile = TileFactory.SpawnTile(this);
    }

    public void Enter(IGridActor actor, bool triggerEvents)
    {
        OccupiedActors.AddIfUnique(actor);
    }

    public void Leave(IGridActor actor, bool triggerEvents)
    {
        OccupiedActors.SafeRemove(actor);
    }

    /// <summary>
    /// True when an actor in the slot blocks traces, which every GridActorController does unless
    /// its BlocksTrace is cleared.
    /// </summary>
    public bool ShouldBlockTrace()
    {
        return OccupiedActors.Any(a => a is GridActorController && ((GridActorController)a).BlocksTrace);
    }

    /// <summary>
    /// The cell spacesAway steps along a lane; null off the grid.
    /// </summary>
    public Cell GetCellInlane(Direction direction, int spacesAway = 1)
    {
        return (Cell)this.GetSpaceInlane(direction, spacesAway);
    }

    /// <summary>
    /// Walks up to range cells along the lane, the start cell excluded. The walk ends at the grid's
    /// edge, at a gap (no tile, or a broken or hidden one) when stopAtGap is set, and before a tile
    /// that blocks the trace unless ignoreBlockedTrace is set. HitSpaces holds the tiles passed,
    /// nearest first, and HitActors the actors in every slot passed, gaps included.
    /// </summary>
    public Datatypes.TileHitTraceInfo Trace(Direction direction, bool stopAtGap = true, int range = 100,
        bool ignoreBlockedTrace = false)
    {
        var hitSpaces = new List<TileBase>();
        var hitActors = new List<IGridActor>();

        for (int i = 1; i <= range; i++)
        {
            var cell = GetCellInlane(direction, i);
            if (cell == null)
            {
                break;
            }

            var tile = cell.Tile;
            if (tile == null || tile.Broken || tile.Hidden)
            {
                if (stopAtGap)
                {
                    break;
                }

                hitActors.AddIfUnique(cell.OccupiedActors);
                continue;
            }

            if (!ignoreBlockedTrace && tile.ShouldBlockTrace())
            {
                break;
            }

            hitSpaces.Add(tile);
            hitActors.AddIfUnique(cell.OccupiedActors);
        }

        return new Datatypes.TileHitTraceInfo
        {
            HitSpaces = hitSpaces.ToArray(),
            HitActors = hitActors.ToArray()
        };
    }

    /// <summary>
    /// The usable tiles one step away along the four lanes; gaps are left out.
    /// </summary>
    public List<TileBase> GetNeigboringTiles()
    {
        var neigboringTiles = new List<TileBase>();

        foreach (var direction in new[] {Direction.NorthEast, Direction.SouthEast, Direction.NorthWest, Direction.SouthWest})
        {
            var cell = GetCellInlane(direction, 1);
            if (cell != null && cell.Tile != null && !cell.Tile.Broken && !cell.Tile.Hidden)
            {
                neigboringTiles.AddIfUnique(cell.Tile);
            }
        }

        return neigboringTiles;
    }

    List<TileBase> IOccupiable.GetNeighboringTiles()
    {
        return GetNeigboringTiles();
    }

    public bool CanAttackInto(Direction direction)
    {
        if (Tile != null)
        {
            return Tile.CanAttackInto(direction);
        }

        return OccupiedActors.Any(a => a.CanBeAttacked && !a.IsDieing());
    }

    public IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None,
        DamageType damageType = DamageType.Normal, Action<IGridActor> callback = null)
    {
        if (Tile != null)
        {
            yield return Tile.ApplyDamage(amount, source, direction, damageType, callback);
            yield break;
        }

        foreach (var actor in OccupiedActors.ToList())
        {
            if (actor != null && !actor.IsDieing())
            {
                yield return actor.ApplyDamage(amount, source, direction, damageType);
                callback?.Invoke(actor);
            }
        }
    }

    /// <summary>
    /// Makes room for an actor that has just landed here: every other actor is pushed to the
    /// closest free space if it can be knocked back, and takes damage if it can be attacked.
    /// </summary>
    public IEnumerator PushOccupiedAway(GameObject source, int damage = 1)
    {
        if (Tile != null)
        {
            yield return Tile.PushOccupiedAway(source, damage);
            yield break;
        }

        foreach (var actor in OccupiedActors.ToList())
        {
            if (actor.gameObject != source && actor is ActorBase)
            {
                if (actor.CanBeKnockedBack)
                {
                    yield return ((ActorBase) actor).PushToClosestFreeSpace();
                }

                if (actor.CanBeAttacked)
                {
                    yield return ((ActorBase) actor).ApplyDamage(damage, source, Direction.None, DamageType.Normal);
                }
            }
        }
    }

    public IEnumerator ApplyKnockback(int knockbackPower, Direction direction,
        KnockbackType knockbackType = KnockbackType.Slide, float duration = 0.1f)
    {
        if (Tile != null)
        {
            yield return Tile.ApplyKnockback(knockbackPower, direction, knockbackType, duration);
            yield break;
        }

        foreach (var actor in OccupiedActors.ToList())
        {
            if (actor != null)
            {
                yield return actor.ApplyKnockback(direction, knockbackPower, knockbackType, duration);
            }
        }
    }
}
