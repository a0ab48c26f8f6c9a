/*
 * Asset describing one floor layout: a row-major TileSeedInfo array with its size, its flip and
 * swap permissions, and generation settings such as cost, key and exit spawning, and floor type.
 * IsValid either accepts OverrideValidation or runs a slide check. The check copies TileData into
 * the 2D _Grid, collects corners, junctions, dead ends and anchors into CornerTiles, links corners
 * that see each other along a row or column, and flags tiles with no such link as Unreachable. The
 * plan is valid only when no traversable tile ends up flagged. ValidateEdges and ValidateTiles
 * read _Grid and CornerTiles, so they depend on CalculateSlideValidity having built both first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "Floor Plan", menuName ="Generation/Floor Plan"), Serializable]
public class FloorPlan : SeedObject
{
    const int defaultRows = 5;
    const int defaultCols = 5;

    /// <summary>
    /// The default length of 25 matches the default 5 by 5 size. The slide check reads Rows*Columns
    /// entries from this array, so it must hold at least that many.
    /// </summary>
    public TileSeedInfo[] TileData = new TileSeedInfo[defaultRows * defaultCols];

    public int Rows = defaultRows;
    public int Columns = defaultCols;

    public bool CanFlipRows = true;
    public bool CanFlipColumns = true;
    public bool CanSwapRowsAndColumns = true;

    /// <summary>
    /// Two-dimensional view of TileData, rebuilt on each slide check; _Grid[r, c] is TileData[r *
    /// Columns + c].
    /// </summary>
    public TileSeedInfo[,] _Grid;

    public string FloorNumberTextOverride;

    public bool Enabled;
    public int Cost;
    public bool SpawnRandomKey;
    public bool SpawnRandomExit;
    public FloorType FloorType;
    public BlockBossData EndBlockBossData;

    public bool OverrideValidation;

    /// <summary>
    /// Rebuilt from scratch by each slide check.
    /// </summary>
    public List<AnchorTile> CornerTiles;

    //METHODS------------------
    public bool IsValid()
    {
        return OverrideValidation || CalculateSlideValidity();
    }

    public bool CalculateSlideValidity()
    {
        //corner tiles include anchor tiles, and corners
        //we know if it is a corner by the way it connects
        CornerTiles = new List<AnchorTile>();
        // Copies row by row, so with 5 columns TileData[7] lands at _Grid[1, 2].
        int i = 0;
        _Grid = new TileSeedInfo[Rows, Columns];
        for (int r = 0; r < Rows; r++)
        {
            for (int c = 0; c < Columns; c++)
            {
                _Grid[r, c] = TileData[i++];
            }
        }

        //check for corners
        for (int c = 0; c < Columns; c++)
        {
            for (int r = 0; r < Rows; r++)
            {
                var tile = _Grid[r, c];

                // Reset first because ValidateEdges only ever sets the flag, so a corner flagged
                // by an earlier check would otherwise stay flagged.
                tile.Unreachable = false;

                if (tile != null && tile.Traversable())
                {
                    // Each flag starts true and stays true when that side is the border or a
                    // non-traversable tile. Left and right refer to rows r-1 and r+1; top and
                    // bottom refer to columns c-1 and c+1.
                    int count = 0;
                    bool left = true;
                    bool top = true;
                    bool bottom = true;
                    bool right = true;
                    if (r > 0)
                    {
                        if (_Grid[r - 1, c].Traversable())
                        {
                            count++;
                            left = false;
                        }
                    }
                    if (r < Rows - 1)
                    {
                        if (_Grid[r + 1, c].Traversable())
                        {
                            count++;
                            right = false;
                        }
                    }

                    if (c > 0)
                    {
                        if (_Grid[r, c - 1].Traversable())
                        {
                            count++;
                            top = false;
                        }
                    }
                    if (c < Columns - 1)
                    {
                        if (_Grid[r, c + 1].Traversable())
                        {
                            count++;
                            bottom = false;
                        }
                    }
                    // A traversable tile with no traversable neighbour is recorded only when it is
                    // an anchor.
                    if (count > 0 || tile.IsAnchorTile())
                    {
                        // A tile with exactly two neighbours in a straight line is a hall tile and
                        // is skipped, anchor or not; everything else is recorded. Example:
                        // neighbours at r-1 and c+1 leave right and top true, so neither pair is
                        // fully true and the tile is a corner. Neighbours at c-1 and c+1 leave
                        // left and right true, so that tile is skipped.
                        if (count != 2 || !(left && right || top && bottom))
                        {
                            //add whatever it is to the list!
                            CornerTiles.AddIfUnique(new AnchorTile
                            {
                                Tile = tile,
                                Row = r,
                                Col = c,
                                EdgeCount = count,
                                LeftEdge = left,
                                RightEdge = right,
                                TopEdge = top,
                                ButtomEdge = bottom
                            });
                        }
                    }
                }
            }
        }

        ValidateEdges();
        ValidateTiles();

        // ValidateTiles can flag non-traversable tiles as well, so only traversable ones count
        // against the plan.
        if (TileData.Any(t => t.Traversable() && t.Unreachable))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// For each corner, walks away from it along every side that has a traversable neighbour,
    /// stopping at the border or at a non-traversable tile. The first corner met that is an anchor,
    /// or that has a closed side across the walk, is recorded in ReachableEdges. For row walks that
    /// means a closed top or bottom; for column walks a closed left or right.
    /// </summary>
    public void ValidateEdges()
    {
        foreach (var cornerTile in CornerTiles)
        {
            var r = cornerTile.Row;
            var c = cornerTile.Col;
            int i = 0;
            if (!cornerTile.LeftEdge)
            {
                i = 0;
                // The test runs before i is incremented, so from row 3 the walk visits rows 2, 1
                // and 0 and never indexes below zero.
                while (r - i > 0)
                {
                    i++;
                    var prevTile = _Grid[r - i, c];
                    var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == prevTile);
                    if (cornerMatch != null)
                    {
                        if (cornerMatch.TopEdge || cornerMatch.ButtomEdge || cornerMatch.Tile.IsAnchorTile())
                        {
                            cornerTile.ReachableEdges.AddIfUnique(cornerMatch);
                            break;
                        }
                    }

                    // A corner that fails the test above does not stop the walk. The walk goes on
                    // through it until a qualifying corner, a non-traversable tile or the border.
                    if (prevTile == null || !prevTile.Traversable())
                        break;
                }
            }

            if (!cornerTile.RightEdge)
            {
                i = 0;
                while (r + i < Rows - 1)
                {
                    i++;
                    var nextTile = _Grid[r + i, c];
                    var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == nextTile);
                    if (cornerMatch != null)
                    {
                        if (cornerMatch.TopEdge || cornerMatch.ButtomEdge || cornerMatch.Tile.IsAnchorTile())
                        {
                            cornerTile.ReachableEdges.AddIfUnique(cornerMatch);
                            break;
                        }
                    }

                    if (nextTile == null || !nextTile.Traversable())
                        break;
                }
            }

            if (!cornerTile.TopEdge)
            {
                i = 0;
                while (c - i > 0)
                {
                    i++;
                    var prevTile = _Grid[r, c - i];
                    var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == prevTile);
                    if (cornerMatch != null)
                    {
                        if (cornerMatch.LeftEdge || cornerMatch.RightEdge || cornerMatch.Tile.IsAnchorTile())
                        {
                            cornerTile.ReachableEdges.AddIfUnique(cornerMatch);
                            break;
                        }
                    }

                    if (prevTile == null || !prevTile.Traversable())
                        break;
                }
            }

            if (!cornerTile.ButtomEdge)
            {
                i = 0;
                while (c + i < Columns - 1)
                {
                    i++;
                    var nextTile = _Grid[r, c + i];
                    var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == nextTile);
                    if (cornerMatch != null)
                    {
                        if (cornerMatch.LeftEdge || cornerMatch.RightEdge || cornerMatch.Tile.IsAnchorTile())
                        {
                            cornerTile.ReachableEdges.AddIfUnique(cornerMatch);
                            break;
                        }
                    }

                    if (nextTile == null || !nextTile.Traversable())
                        break;
                }
            }
        }

        //Flag the corner anchor tiles to be tested
        {
            for (int j = 0; j < CornerTiles.Count; j++)
            {
                // A corner that reached no qualifying corner in any direction is flagged. Corners
                // that did reach one keep the false set during the scan.
                if (!CornerTiles[j].ReachableEdges.Any())
                {
                    CornerTiles[j].Tile.Unreachable = true;
                }
            }
        }
    }

    /// <summary>
    /// Marks every tile that is not a corner as unreachable, then clears the flag if a straight
    /// walk in any of the four directions meets a corner before a non-traversable tile or the
    /// border. Unlike in ValidateEdges, the corner met here needs no closed side, and
    /// non-traversable tiles are processed too.
    /// </summary>
    public void ValidateTiles()
    {
        //Handle Halls
        for (int c = 0; c < Columns; c++)
        {
            for (int r = 0; r < Rows; r++)
            {
                var currentTile = _Grid[r, c];
                if (!CornerTiles.Any(t => t.Tile == currentTile))
                {
                    currentTile.Unreachable = true;

                    //Left
                    int i = 0;
                    {
                        i = 0;
                        while (r - i > 0)
                        {
                            i++;
                            var prevTile = _Grid[r - i, c];
                            var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == prevTile);
                            if (cornerMatch != null)
                            {
                                currentTile.Unreachable = false;
                                break;
                            }

                            if (prevTile == null || !prevTile.Traversable())
                                break;
                        }
                    }

                    //Right
                    {
                        i = 0;
                        while (r + i < Rows - 1)
                        {
                            i++;
                            var nextTile = _Grid[r + i, c];
                            var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == nextTile);
                            if (cornerMatch != null)
                            {
                                currentTile.Unreachable = false;
                                break;
                            }

                            if (nextTile == null || !nextTile.Traversable())
                                break;
                        }
                    }

                    //Top
                    {
                        i = 0;
                        while (c - i > 0)
                        {
                            i++;
                            var prevTile = _Grid[r, c - i];
                            var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == prevTile);
                            if (cornerMatch != null)
                            {
                                currentTile.Unreachable = false;
                                break;
                            }

                            if (prevTile == null || !prevTile.Traversable())
                                break;
                        }
                    }

                    //Bottom
                    {
                        i = 0;
                        while (c + i < Columns - 1)
                        {
                            i++;
                            var nextTile = _Grid[r, c + i];
                            var cornerMatch = CornerTiles.FirstOrDefault(t => t.Tile == nextTile);
                            if (cornerMatch != null)
                            {
                                currentTile.Unreachable = false;
                                break;
                            }

                            if (nextTile == null || !nextTile.Traversable())
                                break;
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Record of one corner found by the slide check: its tile and grid position, its count of
/// traversable neighbours, and, for each side, whether that side is closed (true means the border
/// or a non-traversable tile).
/// </summary>
public class AnchorTile
{
    public TileSeedInfo Tile;
    public int Row;
    public int Col;
    public int EdgeCount;
    public bool LeftEdge;
    public bool RightEdge;
    public bool TopEdge;
    public bool ButtomEdge;
    /// <summary>
    /// Corners this one can reach in a straight line, filled by ValidateEdges; an empty list gets
    /// the tile flagged Unreachable.
    /// </summary>
    public List<AnchorTile> ReachableEdges = new List<AnchorTile>();
}
