/*
 * Action that finds, among the tiles along the four diagonal lanes out from a target tile within a
 * range, the one closest to the actor's own tile. It writes that tile to an output parameter.
 * Execute gathers the candidates with GetLinedUpTiles, which traces each diagonal in turn and
 * concatenates the hits. It then asks the actor's tile for the closest one.
 */
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;
using System.Collections.Generic;
using System.Linq;

public class GetClosestTileInLane : ActionTask
{

    #region Fields
    public ActorBase _Actor;
    public NodeParameter<TileBase> _Target;
    public NodeParameter<TileBase> _OutTile;
    public int _Range;
    #endregion

    #region Constructors
    public GetClosestTileInLane(ActorBase actor, NodeParameter<TileBase> target, NodeParameter<TileBase> outTile, int range)
    {
        this._Actor = actor;
        this._Target = target;
        this._OutTile = outTile;
        this._Range = range;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // With no target the task fails before the output is touched.
        if (_Target.Value == null)
            return TaskResult.fail;
        var tiles = GetLinedUpTiles(_Target.Value, this._Range);
        var outtile = ((TileBase)_Actor.DominateSpace).GetClosest(tiles);
        // The output is written before the null check, so a failed search replaces any earlier
        // value with null.
        _OutTile.Value = outtile;
        if (outtile == null)
            return TaskResult.fail;
        return TaskResult.success;
    }
    #endregion
    /// <summary>
    /// Only the four diagonal directions are traced. The orthogonal lanes never contribute
    /// candidates.
    /// </summary>
    List<TileBase> GetLinedUpTiles(TileBase root, int range)
    {
        List<TileBase> tiles = new List<TileBase>();
        tiles.AddRange(GetLinedUpTiles(root, range, Direction.NorthEast));
        tiles.AddRange(GetLinedUpTiles(root, range, Direction.NorthWest));
        tiles.AddRange(GetLinedUpTiles(root, range, Direction.SouthEast));
        tiles.AddRange(GetLinedUpTiles(root, range, Direction.SouthWest));
        return tiles;
    }
    /// <summary>
    /// Select(t =&gt; t) is an identity projection, so this just copies the trace's HitSpaces into
    /// a new list.
    /// </summary>
    List<TileBase> GetLinedUpTiles(TileBase root, int range, Direction direction)
        => root.Trace(direction, true, range).HitSpaces.Select(t => t).ToList();

}
