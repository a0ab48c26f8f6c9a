/*
 * Extension helpers for the Direction enum, built around four diagonal facings. Cardinal
 * directions are folded onto neighbouring diagonals when turning, and they count as similar to the
 * diagonals that share their component. InFrontOf, IsLeftOf and IsRightOf turn the facing with
 * Left or Right, then compare with AreFacingSimilarDirections. Diagonals convert to normalized
 * vectors and back through a dead zone. InSameLane asks whether a target shares a row or column
 * and lies on a traced diagonal line from the origin.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Datatypes
{
    /// <summary>
    /// Keeps the east/west side and forces south, so NorthEast becomes SouthEast. Cardinals and
    /// None give None.
    /// </summary>
    public static Direction SouthFacing(this Direction direction)
    {
        switch (direction)
        {
            case Direction.NorthEast:
            case Direction.SouthEast:
                return Direction.SouthEast;
            case Direction.NorthWest:
            case Direction.SouthWest:
                return Direction.SouthWest;
            default:
                return Direction.None;
        }
    }

    public static Direction RandomDirection()
    {
        // The integer Range excludes its maximum, so only 0 to 3 occur.
        switch (Random.Range(0, 4))
        {
            case 0:
                return Direction.NorthEast;
            case 1:
                return Direction.NorthWest;
            case 2:
                return Direction.SouthEast;
            case 3:
                return Direction.SouthWest;
            default:
                return Direction.None;
        }
    }

    public static Direction RandomDirection(this Direction exclude)
    {
        // The helper starts from the four diagonals and removes exclude before picking one.
        List<Direction> list = new List<Direction>{ Direction.NorthEast, Direction.NorthWest, Direction.SouthEast, Direction.SouthWest};
        list.SafeRemove(exclude);
        return list.PickRandom();
    }
    

    public static bool InFrontOf(this Direction facingDirection, Direction actualDirection)
    {
        return facingDirection.AreFacingSimilarDirections(actualDirection);
    }

    public static bool IsLeftOf(this Direction facingDirection, Direction actualDirection)
    {
        // Facing NorthEast, Left is NorthWest, so this is true for NorthWest, West or North.
        return facingDirection.Left().AreFacingSimilarDirections(actualDirection);
    }

    public static bool IsRightOf(this Direction facingDirection, Direction actualDirection)
    {
        return facingDirection.Right().AreFacingSimilarDirections(actualDirection);
    }


    /// <summary>
    /// Equal directions match, including None with None. Otherwise a cardinal matches the two
    /// diagonals sharing its component, and a diagonal matches its two cardinals. Two different
    /// diagonals never match, and neither do two different cardinals.
    /// </summary>
    public static bool AreFacingSimilarDirections(this Direction directionA, Direction directionB)
    {
        if (directionA == directionB)
        {
            return true;
        }

        switch (directionA)
        {
            case Direction.North:
                return directionB == Direction.NorthEast || directionB == Direction.NorthWest;
            case Direction.East:
                return directionB == Direction.NorthEast || directionB == Direction.SouthEast;
            case Direction.South:
                return directionB == Direction.SouthWest || directionB == Direction.SouthEast;
            case Direction.West:
                return directionB == Direction.NorthWest || directionB == Direction.SouthWest;
            case Direction.NorthEast:
                return directionB == Direction.East || directionB == Direction.North;
            case Direction.NorthWest:
                return directionB == Direction.West || directionB == Direction.North;
            case Direction.SouthEast:
                return directionB == Direction.East || directionB == Direction.South;
            case Direction.SouthWest:
                return directionB == Direction.West || directionB == Direction.South;
            default:
                return false;
        }
    }

    /// <summary>
    /// Turns a quarter counterclockwise through the diagonals: NorthEast, NorthWest, SouthWest,
    /// SouthEast, then back to NorthEast. Each cardinal is treated as the diagonal just
    /// counterclockwise of it, so East gives the same as NorthEast.
    /// </summary>
    public static Direction Left(this Direction direction)
    {
        switch (direction)
        {
            case Direction.NorthEast:
            case Direction.East:
                return Direction.NorthWest;
            case Direction.NorthWest:
            case Direction.North:
                return Direction.SouthWest;
            case Direction.SouthWest:
            case Direction.West:
                return Direction.SouthEast;
            case Direction.SouthEast:
            case Direction.South:
                return Direction.NorthEast;
            default:
                return Direction.None;
        }
    }
    /// <summary>
    /// Turns a quarter clockwise through the diagonals. Each cardinal is treated as the diagonal
    /// just clockwise of it, so North gives the same as NorthEast.
    /// </summary>
    public static Direction Right(this Direction direction)
    {
        switch (direction)
        {
            case Direction.NorthEast:
            case Direction.North:
                return Direction.SouthEast;
            case Direction.NorthWest:
            case Direction.West:
                return Direction.NorthEast;
            case Direction.SouthWest:
            case Direction.South:
                return Direction.NorthWest;
            case Direction.SouthEast:
            case Direction.East:
                return Direction.SouthWest;
            default:
                return Direction.None;
        }
    }
    /// <summary>
    /// Only diagonals have an opposite here; cardinals give None.
    /// </summary>
    public static Direction Back(this Direction direction)
    {
        switch (direction)
        {
            case Direction.NorthEast:
                return Direction.SouthWest;
            case Direction.NorthWest:
                return Direction.SouthEast;
            case Direction.SouthWest:
                return Direction.NorthEast;
            case Direction.SouthEast:
                return Direction.NorthWest;
            default:
                return Direction.None;
        }
    }

    public static Vector3 DirectionVector(this Direction direction)
    {
        // Each diagonal uses the same 3 by 1.3 ratio, normalized. (3, 1.3) has length about 3.27,
        // which gives roughly (0.918, 0.398). Any non-diagonal gives the zero vector.
        switch (direction)
        {
            case Direction.NorthEast:
                return new Vector3(3f, 1.3f).normalized;
            case Direction.NorthWest:
                return new Vector3(-3f, 1.3f).normalized;
            case Direction.SouthWest:
                return new Vector3(-3f, -1.3f).normalized;
            case Direction.SouthEast:
                return new Vector3(3f, -1.3f).normalized;
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// The vector is not normalized first, so both components must reach 0.2 in size. (0.5, 0.1)
    /// and (0.1, 0.1) both give None, and only diagonals can come back.
    /// </summary>
    public static Direction ToDirection(this Vector3 direction)
    {
        var minX = 0.2f;
        var minY = 0.2f;

        if (direction.x >= minX)
        {
            if (direction.y >= minY)
                return Direction.NorthEast;
            if (direction.y <= -minY)
                return Direction.SouthEast;
        }
        else if (direction.x <= -minX)
        {
            if (direction.y >= minY)
                return Direction.NorthWest;
            if (direction.y <= -minY)
                return Direction.SouthWest;
        }

        return Direction.None;
    }
    //Would've put this in IOccupiable, but interfaces can't have extension methods
    public static bool InSameLane(this IOccupiable orgin, IOccupiable target, int range, bool ignoreGaps)
    {
        if (orgin == null || target == null)
        {
            return false;
        }

        // A target that shares neither column nor row is rejected before any trace.
        if (orgin.Column != target.Column && orgin.Row != target.Row)
        {
            return false;
        }
        //It's only in the same lane if there isn't some kind of gap in between. 
        //Check each direction(these shouldn't be able to fire more than 1 direction per attack, so multiple divergent hits indicates no gap)
        if (orgin.InSameLane(target, Direction.NorthEast, range, ignoreGaps))
            return true;
        if (orgin.InSameLane(target, Direction.SouthEast, range, ignoreGaps))
            return true;
        if (orgin.InSameLane(target, Direction.SouthWest, range, ignoreGaps))
            return true;
        if (orgin.InSameLane(target, Direction.NorthWest, range, ignoreGaps))
            return true;

        // Reached only when none of the four diagonal traces finds the target within range.
        return false;
    }
    public static bool InSameLane(this IOccupiable orgin, IOccupiable target, Direction direction, int range, bool ignoreGap)
    {
        // Passes the inverse of ignoreGap to Trace and succeeds when the target is among the
        // traced spaces.
        return (orgin.Trace(direction, !ignoreGap, range, true).HitSpaces.Contains(target));
    }

    public struct DamageResult
    {
        public bool killed;
    }

    public struct TileHitTraceInfo
    {
        public TileBase[] HitSpaces;
        public IGridActor[] HitActors { get; set; }
    }

}
