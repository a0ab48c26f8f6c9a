using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AStarNavigationV2 : Singleton<AStarNavigationV2> {
    List<TileBase> ReconstructPath(Dictionary<TileBase, TileBase> cameFrom, TileBase current) {
        List<TileBase> returnPath = new List<TileBase>();
        returnPath.Add(current);
        TileBase next = current;
        while (cameFrom.ContainsKey(next)) {
            next = cameFrom[next];
            returnPath.Add(next);
        }

        return returnPath;
    }

    TileBase GetLowestScoredTile(List<TileBase> collection, Dictionary<TileBase, int> scores) {
        TileBase lowestScoredTile = collection[0];

        for (int i = 1; i < collection.Count; i++) {
            TileBase tile = collection[i];
            if (scores[tile] < scores[lowestScoredTile]) {
                lowestScoredTile = tile;
            }
        }

        return lowestScoredTile;
    }

    public List<TileBase> GetShortestPath(TileBase source, TileBase target, bool ignoreOccupiedGridActors = false, IGridActor actor = null) {
        return this.GetShortestPath(source, new TileBase[1] { target }, ignoreOccupiedGridActors);
    }

    public List<TileBase> GetShortestPath(TileBase source, TileBase[] targets, bool ignoreOccupiedGridActors = false, IGridActor actor = null) {
        if (targets == null) {
            return null;
        }

        Func<TileBase, bool> userIsBlocked;
        if (ignoreOccupiedGridActors) {
            userIsBlocked = (tile) => false;
        }
        else {
            userIsBlocked = (tile) => {
                return !targets.Contains(tile) && !tile.CanMoveInto(Direction.None, true, false);
            };
        }

        return GetPath(source, (tile) => targets.Contains(tile), userIsBlocked, actor);
    }

    public List<TileBase> GetShortestAvoidencePath(TileBase source, TileBase[] tilesToAvoid, IGridActor actor) {
        return GetPath(source, (tile) => !tilesToAvoid.Contains(tile), (tile) => !tile.CanMoveInto(Direction.None, true, false), actor);
    }

    public List<TileBase> GetPath(TileBase source, Func<TileBase, bool> pathCompletionCondition, Func<TileBase, bool> shouldExcludeTile, IGridActor actor) {
        if (source == null) {
            return new List<TileBase>();
        }

        var closedSet = new List<TileBase>();
        var openSet = new List<TileBase>();
        var prevTile = new Dictionary<TileBase, TileBase>();
        var pathGridScore = new Dictionary<TileBase, int>();
        TileBase current = null;

        pathGridScore.Add(source, 0);
        openSet.Add(source);

        while (openSet.Any()) {
            //Get tile with lowest path score
            current = GetLowestScoredTile(openSet, pathGridScore);

            //If the path is complete, return it
            if (pathCompletionCondition(current)) {
                return ReconstructPath(prevTile, current);
            }

            openSet.Remove(current);
            closedSet.Add(current);

            foreach (var neighborTile in current.GetNeighboringTiles()) {
                if (!neighborTile.Safe) {
                    continue;
                }

                if (actor != null) {
                    if (actor != neighborTile.PendingOccupency) {
                        continue;
                    }
                }

                //Has the neighnor been closed off or is it blocked?
                if (neighborTile.BlocksMovement() || closedSet.Contains(neighborTile)) {
                    continue;
                }

                //If tile should be excluded skip
                if (shouldExcludeTile(neighborTile)) {
                    continue;
                }

                var newPathScore = pathGridScore[current] + current.GetPathNavigationCost();

                if (!current.CanMoveInto(Direction.None, true, false)) { //Penalize moving into occupied tiles
                    newPathScore += 10;
                }

                //If it is not part of the open set, add it
                if (!openSet.Contains(neighborTile)) {
                    openSet.Add(neighborTile);
                }
                else { //If the neighbnor is not better then the current value, skip
                    if (newPathScore >= pathGridScore[neighborTile]) {
                        continue;
                    }
                }

                //Cache the path
                prevTile.AddOrUpdate(neighborTile, current);
                pathGridScore.AddOrUpdate(neighborTile, newPathScore);
            }
        }

        //We havn't found a path
        return null;
    }
}
