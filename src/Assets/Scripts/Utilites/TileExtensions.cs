/*
 * Static extension helpers over board spaces, built on a straight-line distance in row/column
 * units, that gather tiles, spaces or attackables within a radius or ring, or grouped into
 * distance buckets. Lane helpers step a set number of cells along one of four grid axes through
 * the floor's grid and trace outward until a gap or a blocking space. Direction helpers turn
 * row/column deltas back into those axes. Position helpers pick extreme spaces by world transform
 * coordinates. A breadth-first fill over neighbouring tiles finds reachable teleport destinations,
 * from which one can be picked at random.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utilites
{
    public static class TileExtensions 
    {
        /// <summary>
        /// Highest world Y wins; on equal heights the earlier tile is kept, and an empty list
        /// returns null.
        /// </summary>
        public static TileBase GetTopMostTile(this List<TileBase> tiles)
        {
            TileBase topmost = null;

            foreach (var tile in tiles)
            {
                //if first tile or is higher
                if (topmost == null || tile.transform.position.y > topmost.transform.position.y)
                {
                    topmost = tile;
                }
            }

            return topmost;
        }

        /// <summary>
        /// Draws one segment between each consecutive pair of nodes, so a single-node list draws
        /// nothing.
        /// </summary>
        public static void DrawDebugPath(this List<TileBase> nodes, Color color, float duration)
        {
            if (nodes == null || nodes.Count == 0)
            {
                return;
            }

            Vector3 previous = nodes[0].transform.position;

            for (int i = 1; i < nodes.Count; i++)
            {
                var node = nodes[i].transform.position;

                Debug.DrawLine(previous, node, color, duration);

                previous = node;
            }
        }

        /// <summary>
        /// Euclidean distance on grid coordinates, not world positions: row 0, column 0 to row 3,
        /// column 4 gives sqrt(9 + 16) = 5. A null on either side yields float.MaxValue, so it
        /// never falls within any radius.
        /// </summary>
        public static float GetDistance(this IOccupiable source, IOccupiable destination)
        {
            if (source == null || destination == null)
            {
                return float.MaxValue;
            }

            return Mathf.Sqrt(Mathf.Pow(destination.Row - source.Row, 2) + Mathf.Pow(destination.Column - source.Column, 2));
        }

        /// <summary>
        /// The radius is inclusive and measured with GetDistance, so radius 1 gives the center plus
        /// its four straight neighbours, while diagonals at 1.41 need radius 1.5 or more.
        /// </summary>
        public static List<TileBase> GetTilesInRadius(this IOccupiable center, float radius)
        {
            var result = new List<TileBase>();

            //Always add center if a tile
            if (center is TileBase)
            {
                result.Add((TileBase) center);
            }
            
            foreach (var tile in center.Floor.Tiles.Where(t => !t.Broken && !t.Hidden))
            {
                if (center.GetDistance(tile) <= radius)
                {
                    // AddIfUnique keeps the center from being added twice, since a center tile is
                    // at distance 0 of itself.
                    result.AddIfUnique(tile);
                }
            }

            return result;
        }

        /// <summary>
        /// The limit is inclusive, so a tile exactly at the radius shows up here and also in
        /// GetSpacesInRadius. Broken and hidden tiles are skipped, and a center that is a tile is
        /// returned only when the radius is 0 or less.
        /// </summary>
        public static List<IOccupiable> GetSpacesOutsideRadius(this IOccupiable center, float radius)
        {
            var result = new List<IOccupiable>();

            foreach (var tile in center.Floor.Tiles.Where(t => !t.Broken && !t.Hidden))
            {
                if (center.GetDistance(tile) >= radius)
                {
                    result.AddIfUnique(tile);
                }
            }

            return result;
        }

        public static List<IOccupiable> GetSpacesInRadius(this IOccupiable center, float radius)
        {
            var result = new List<IOccupiable>();

            // Added without any type check, so the center is always first in the result, whether
            // or not it is a tile.
            result.Add(center);
            
            foreach (var tile in center.Floor.Tiles.Where(t => !t.Broken && !t.Hidden))
            {
                if (center.GetDistance(tile) <= radius)
                {
                    result.AddIfUnique(tile);
                }
            }

            return result;
        }

        /// <summary>
        /// Candidates come from the grid's cells rather than the floor's tile list, so the
        /// broken/hidden filter is not applied here, and CanAttackInto with Direction.None alone
        /// decides which cells qualify.
        /// </summary>
        public static List<IAttackable> GetAttackablesInRadius(this IOccupiable center, float radius)
        {
            var result = new List<IAttackable>();

            if (center is IAttackable)
            {
                result.Add((IAttackable) center);
            }

            foreach (var cell in center.Floor.Grid.Cells.Where(t => t.CanAttackInto(Direction.None)))
            {
                if (center.GetDistance(cell) <= radius)
                {
                    result.AddIfUnique(cell);
                }
            }
            
            return result;
        }

        public static List<TileBase> GetTilesInRange(this IOccupiable center, float innerRadius, float outerRadius)
        {
            var result = new List<TileBase>();

            foreach (var tile in center.Floor.Tiles.Where(t => !t.Broken && !t.Hidden))
            {
                // Both ends are inclusive: inner 2 and outer 3 take distances 2, 2.24, 2.83 and 3
                // but not 1.41 or 3.16.
                if (center.GetDistance(tile) <= outerRadius && center.GetDistance(tile) >= innerRadius)
                {
                    result.AddIfUnique(tile);
                }
            }

            return result;
        }

        /// <summary>
        /// Buckets tiles by distance cut to an int, so the key holds the whole cells of distance:
        /// 2.83 lands in bucket 2, and a center that is itself an unbroken, visible tile lands in
        /// bucket 0. The SortedDictionary keeps keys ascending.
        /// </summary>
        public static SortedDictionary<int, List<IOccupiable>> GetTilesByRange(this IOccupiable center)
        {
            var result = new SortedDictionary<int, List<IOccupiable>>();

            foreach (var tile in center.Floor.Tiles.Where(t => !t.Broken && !t.Hidden))
            {
                int dist = (int) center.GetDistance(tile);
                
                if (!result.ContainsKey(dist))
                {
                    result.Add(dist, new List<IOccupiable>());
                }
                
                result[dist].AddIfUnique(tile);
            }
            
            return result;
        }

        /// <summary>
        /// Takes a random entry from the nearest non-empty bucket and removes it from that list, so
        /// repeated calls on the same dictionary use it up from the nearest ring outward. Returns
        /// null once every bucket is empty.
        /// </summary>
        public static IOccupiable GetNextClosest(this SortedDictionary<int, List<IOccupiable>> collection)
        {
            foreach (var kvp in collection.OrderBy(e => e.Key))
            {
                if (kvp.Value.Any())
                {
                    //Get a random from List
                    var closest = kvp.Value.PickRandom();

                    if (closest == null)
                    {
                        break;
                    }

                    //Remove it from the available tiles
                    kvp.Value.Remove(closest);

                    return closest;
                }
            }

            return null;
        }

        /// <summary>
        /// Steps start at 1, so the start space is never in the result, and a space that blocks the
        /// trace ends the walk before it is added.
        /// </summary>
        public static List<IOccupiable> QuickTrace (this IOccupiable start, Direction direction, bool stopAtGap = true, int range = 100, bool ignoreBlockedTrace = false)
        {
            var hitSpaces = new List<IOccupiable>();

            for (int i = 1; i <= range; i++)
            {
                var space = start.GetSpaceInlane(direction, i);

                if (space == null)
                {
                    if (stopAtGap)
                    {
                        break;
                    }   
                }
                else
                {
                    if (!ignoreBlockedTrace && space.ShouldBlockTrace())
                    {
                        break;
                    }
                }

                hitSpaces.AddIfUnique(space);
            }
            
            return hitSpaces;
        }

        /// <summary>
        /// The four axes map to single coordinate shifts: NorthEast lowers the column, SouthWest
        /// raises it, NorthWest lowers the row and SouthEast raises it. GetDirectionTowards uses
        /// the same mapping.
        /// </summary>
        public static IOccupiable GetSpaceInlane(this IOccupiable space, Direction direction, int spacesAway)
        {
            var row = space.Row;
            var column = space.Column;

            switch (direction)
            {
                case Direction.NorthEast:
                    column -= spacesAway;
                    break;
                case Direction.SouthEast:
                    row += spacesAway;
                    break;
                case Direction.SouthWest:
                    column += spacesAway;
                    break;
                case Direction.NorthWest:
                    row -= spacesAway;
                    break;
                // Any direction not listed here leaves the row and column unchanged, so the lookup
                // below reads the space's own grid position.
                case Direction.None:
                    return null;
            }

            return space.Floor.Grid[row, column];
        }

        public static TileBase GetClosest(this TileBase orgin, List<TileBase> tiles)
        {
            TileBase closest = null;
            // Starting value that a real distance must beat, so a list of only nulls returns null.
            var distance = 9999f;

            foreach (var tile in tiles)
            {
                if(tile == null) continue;

                var dist = orgin.GetDistance(tile);

                if (dist < distance)
                {
                    distance = dist;
                    closest = tile;
                }
            }

            return closest;
        }

        /// <summary>
        /// Converts row/column deltas into one of the four lane axes used by GetSpaceInlane. Equal
        /// row and column (the same space) fails every test and returns None.
        /// </summary>
        public static Direction GetDirectionTowards(this IOccupiable source, IOccupiable target, bool clamped = true)
        {
            if (source == null || target == null)
            {
                return Direction.None;
            }
            
            //Get deltas
            var rowDiff = target.Row - source.Row;
            var colDiff = target.Column -( source.Column );

            //Right angled to target
            if (rowDiff == 0)
            {
                if (colDiff < 0)
                {
                    return Direction.NorthEast;
                }
                else if (colDiff > 0)
                {
                    return Direction.SouthWest;
                }
            }
            if (colDiff == 0)
            {
                if (rowDiff < 0)
                {
                    return Direction.NorthWest;
                }
                else if (rowDiff > 0)
                {
                    return Direction.SouthEast;
                }
            }
                  
            //Have a disconnected distance
            if (Mathf.Abs(rowDiff) > Mathf.Abs(colDiff))
            {
                if (rowDiff > 0 && colDiff > 0)
                {
                    return Direction.SouthEast;
                }
                if (rowDiff < 0 && colDiff < 0)
                {
                    return Direction.NorthWest;
                }

                if (rowDiff < 0 && colDiff > 0)
                {
                    return Direction.NorthWest;
                }
                if (rowDiff > 0 && colDiff < 0)
                {
                    return Direction.SouthEast;
                }
            }

            // When the column delta dominates: rowDiff -1, colDiff -3 gives NorthEast, and rowDiff
            // 1, colDiff 3 gives SouthWest.
            if (Mathf.Abs(rowDiff) < Mathf.Abs(colDiff))
            {
                if (rowDiff > 0 && colDiff > 0)
                {
                    return Direction.SouthWest;
                }
                if (rowDiff < 0 && colDiff < 0)
                {
                    return Direction.NorthEast;
                }

                if (rowDiff < 0 && colDiff > 0)
                {
                    return Direction.SouthWest;
                }
                if (rowDiff > 0 && colDiff < 0)
                {
                    return Direction.NorthEast;
                }
            }

            // An exact diagonal, such as rowDiff 2 and colDiff 2, gives a compass direction only
            // when unclamped. Clamped callers get None for it, because none of the branches above
            // match equal magnitudes.
            if (!clamped && Mathf.Abs(rowDiff) == Mathf.Abs(colDiff))
            {
                if (rowDiff > 0 && colDiff > 0)
                {
                    return Direction.South;
                }

                if (rowDiff < 0 && colDiff < 0)
                {
                    return Direction.North;
                }

                if (rowDiff < 0 && colDiff > 0)
                {
                    return Direction.West;
                }

                if (rowDiff > 0 && colDiff < 0)
                {
                    return Direction.East;
                }
            }
            
            return Direction.None;
        }

        /// <summary>
        /// The space with the smallest world Z is taken as front-most; ties keep the earlier one
        /// and empty input returns null.
        /// </summary>
        public static IOccupiable GetFrontMostSpace(this IEnumerable<IOccupiable> spaces)
        {
            IOccupiable frontmost = null;
            
            foreach (var tile in spaces)
            {
                //if first tile or is higher
                if (frontmost == null)
                {
                    frontmost = tile;
                }
                else if (frontmost.transform.position.z > tile.transform.position.z)
                {
                    frontmost = tile;
                }
            }

            return frontmost;
        }
        
        public static IOccupiable GetLeftMostSpace(this IEnumerable<IOccupiable> spaces)
        {
            IOccupiable rightmost = null;
            
            foreach (var tile in spaces)
            {
                //if first tile or is higher
                if (rightmost == null)
                {
                    rightmost = tile;
                } 
                //Positive X is left
                else if (rightmost.transform.position.x < tile.transform.position.x)
                {
                    rightmost = tile;
                }
            }

            return rightmost;
        }
        
        public static IOccupiable GetRightMostSpace(this IEnumerable<IOccupiable> spaces)
        {
            IOccupiable rightmost = null;
            
            foreach (var tile in spaces)
            {
                //if first tile or is higher
                if (rightmost == null)
                {
                    rightmost = tile;
                }
                //Negative X is right
                else if (rightmost.transform.position.x > tile.transform.position.x)
                {
                    rightmost = tile;
                }
            }

            return rightmost;
        }

        /// <summary>
        /// The first space seeds all four outputs, and each later space replaces one only on a
        /// strict comparison, so ties keep the earliest. An empty sequence leaves all four null.
        /// Top and bottom use world Y; right is the smallest X and left the largest, matching
        /// GetRightMostSpace and GetLeftMostSpace.
        /// </summary>
        public static void GetExtreamSpaces(this IEnumerable<IOccupiable> spaces, out IOccupiable topMost, out IOccupiable bottomMost, out IOccupiable rightMost, out IOccupiable leftMost)
        {
            topMost = null;
            bottomMost = null;
            rightMost = null;
            leftMost = null;
            
            foreach (var tile in spaces)
            {
                //if first tile or is higher
                if (topMost == null)
                {
                    topMost = tile;
                }
                
                if (bottomMost == null)
                {
                    bottomMost = tile;
                }
                
                if (rightMost == null)
                {
                    rightMost = tile;
                }  
                
                if (leftMost == null)
                {
                    leftMost = tile;
                }
                
                //Get the entreams
                if (topMost.transform.position.y < tile.transform.position.y)
                {
                    topMost = tile;
                }
                
                if (bottomMost.transform.position.y > tile.transform.position.y)
                {
                    bottomMost = tile;
                }  
                
                 if (rightMost.transform.position.x > tile.transform.position.x)
                 {
                    rightMost = tile;
                }      
                
                 if (leftMost.transform.position.x <  tile.transform.position.x)
                 {
                    leftMost = tile;
                }   
            }
        }

        /// <summary>
        /// Compares how far a trace gets to either side of the given direction, with both traces
        /// stopping at gaps and capped at 100 steps.
        /// </summary>
        public static Direction GetLongestAdjecentDirection(this TileBase start, Direction direction, bool ignoreBlockedTraces)
        {
            var left = direction.Left();
            var right = direction.Right();
            
            var leftSpaces = start.Trace(left, true, 100, ignoreBlockedTraces).HitSpaces.Length;
            var rightSpaces = start.Trace(right, true, 100, ignoreBlockedTraces).HitSpaces.Length;

            // A tie goes right: 3 spaces each way returns the right-hand direction.
            if (leftSpaces <= rightSpaces)
            {
                return right;
            }
            
            return left;
        }

        /// <summary>
        /// Gathers the whole line through the tile in both directions. Traces run with gaps and
        /// blocking ignored, up to 100 cells each way, and AddIfUnique keeps the tile from being
        /// counted twice.
        /// </summary>
        public static List<IOccupiable> GetTilesInLane(this IOccupiable tile, Direction direction)
        {
            var list = new List<IOccupiable>();

            list.AddIfUnique(tile);
            list.AddIfUnique(tile.Trace(direction,  false,  100, true).HitSpaces);
            list.AddIfUnique(tile.Trace(direction.Back(), false, 100, true).HitSpaces);
            return list;
        }

        /// <summary>
        /// Always holds all four lane axes, and the keys are inserted in a random order on every
        /// call.
        /// </summary>
        public static Dictionary<Direction, int> GetDirectionLengths(this TileBase start, bool ignoreEnemies = false)
        {
            var directions = new List<Direction>{Direction.NorthEast, Direction.NorthWest, Direction.SouthEast, Direction.SouthWest};
            directions.Shuffle();
            
            var result = new Dictionary<Direction, int>();

            foreach (var direction in directions)
            {
                result.Add(direction, start.GetDirectionLength(direction, ignoreEnemies));
            }
            
            return result;
        }

        /// <summary>
        /// The length is the number of spaces the trace hits, stopping at the first gap and capped
        /// at 100.
        /// </summary>
        public static int GetDirectionLength(this TileBase start, Direction direction, bool ignoreEnemies)
        {
            var trace = start.Trace(direction, true, 100, ignoreEnemies);
            return trace.HitSpaces.Length;
        }

        /// <summary>
        /// Returns null when the flood fill finds no spot; otherwise every valid spot has the same
        /// chance.
        /// </summary>
        public static TileBase GetValidRandomTeleportSpot(this TileBase from, bool ignoreOccupied = false)
        {
            var list = GetValidRandomTeleportSpots(from, ignoreOccupied);
            if (!list.Any())
            {
                return null;
            }
            return list.PickRandom();
        }

        /// <summary>
        /// Keys are exact float distances, so tiles share a list only at the same distance, for
        /// example all four diagonal neighbours at 1.41. The center is skipped, but unlike the
        /// radius helpers, broken and hidden tiles are kept.
        /// </summary>
        public static SortedDictionary<float, List<TileBase>> GetTileDistances(this TileBase center)
        {
            var tiles = center.Floor.Tiles;
            var result = new SortedDictionary<float, List<TileBase>>();
            foreach (var t in tiles)
            {
                if (t == center) continue;

                var dis = t.GetDistance(center);
                
                if (!result.ContainsKey(dis))
                {
                    result.Add(dis, new List<TileBase>());
                }
                
                result[dis].AddIfUnique(t);
               
            }

            return result;
        }
        
        /// <summary>
        /// Breadth-first fill from the start tile. Only tiles that pass CanTeleportTo spread to
        /// their neighbours, so the result stays inside the region connected through such tiles. A
        /// tile joins the result only if it can also be moved into. If the start tile fails
        /// CanTeleportTo, nothing spreads and the result is empty.
        /// </summary>
        public static List<TileBase> GetValidRandomTeleportSpots(this TileBase from, bool ignoreOccupied = false)
        {
            //Flood fill the openspaces
            List<TileBase> hitSpaces = new List<TileBase>();
            List<TileBase> queue = new List<TileBase>();
            List<TileBase> visited = new List<TileBase>();

            queue.AddIfUnique(from);
            
            while (queue.Any())
            {
                // Takes the front of the list, so tiles are handled in the order they were found.
                var space = queue[0];
                queue.Remove(space);
                // A tile is marked visited only when taken off the queue. AddIfUnique below keeps
                // a tile that is still waiting in the queue from being queued twice.
                visited.Add(space);
                
                //Add to found
                if (space.CanTeleportTo())
                {
                    foreach (var neighbor in space.GetNeighboringTiles())
                    {
                        if (!visited.Contains(neighbor))
                        {
                            queue.AddIfUnique(neighbor);  
                        }

                    }
                    
                    //If we can move into it
                    if (space.CanMoveInto(Direction.None, true, ignoreOccupied))
                    {
                        hitSpaces.Add(space);
                    }
                }
            }

            return hitSpaces;
        }
    }
}
