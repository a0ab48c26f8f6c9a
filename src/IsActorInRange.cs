/*
 * Compares the tile distance between two actors with a fixed range, including the range itself.
 */
using Assets.Scripts.Utilites;
using UnityEngine;

public class IsActorInRange : Conditional
{
    IGridActor _Source;
    NodeParameter<IGridActor> _Target;
    int _Range;
    
    public IsActorInRange(IGridActor source, NodeParameter<IGridActor> target, int range)
    {
        _Source = source;
        _Target = target;
        _Range = range;
    }

    public override bool CheckCondition()
    {
        float distance = ((TileBase)_Source.DominateSpace).GetDistance((TileBase)_Target.Value.DominateSpace);

        // With a range of 2, a target at distance 2 passes and one at distance 3 fails.
        return distance <= _Range;
    }
}
