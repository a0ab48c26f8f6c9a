/*
 * Lays a floor's cells out on a diagonal lattice and answers lookups on them. GenerateGrid
 * computes per-step offsets from angle and distance, starts one coroutine per cell, and waits
 * until a shared counter shows that every cell is created and given its tile data. The indexer and
 * GetSpacesWithTag read the resulting row-major Cells array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Grid : MonoBehaviour
{
    private int _CellsToSpawn = 0;

    public int Rows;
    public int Columns;

    [SerializeField]
    private float distance = 1f;
    [SerializeField]
    private float angle = 0f;

    public Cell[] Cells;

    private FloorInfo m_floorInfo;

    #region Accessor Methods
    /// <summary>
    /// Row-major lookup that returns null for out-of-range input; with 4 columns, [2, 1] reads
    /// Cells[9].
    /// </summary>
    public Cell this[int r, int c]
    {
        get
        {
            if (r < Rows && r >= 0 && c < Columns && c >= 0)
            {
                int index = r * Columns + c;
                if (index < Cells.Length)
                {
                    return Cells[index];
                }
            }
            return null;
        }
    }

    public FloorInfo floorInfo
    {
        get
        {
            if(m_floorInfo == null)
                m_floorInfo = GetComponent<FloorInfo>();
            return m_floorInfo;
        }
    }
#endregion

#region Private Members
    //References that don't change enough to warrant multiple get calls
    private float _xTileDistance;
    private float _yTileDistance;
    private float _calculatedTileAngle;

    private Vector3 GetLocalPosition(int row, int column)
    {
        // Each row step moves +x and down, and each column step moves -x and down. With angle 90
        // and distance 1 both offsets are about 0.707, so (1, 0) sits at (0.707, -0.707) and (0,
        // 1) at (-0.707, -0.707).
        float x = (row - column) * _xTileDistance;
        float y = ((row + column) * _yTileDistance) * -1;
        return new Vector3(x, y);
    }
    #endregion

#region Public Methods
    public IEnumerator GenerateGrid(int rows, int columns, TileSeedInfo[] tileDataCollection)
    {
        _CellsToSpawn = 0;
        Rows = rows;
        Columns = columns;
        Cells = new Cell[Rows * columns];

        // At the default angle of 0 this is 90 degrees, which gives an x offset of 0 and a y
        // offset equal to distance.
        _calculatedTileAngle = 90 - (angle / 2);
        _xTileDistance = Mathf.Cos(_calculatedTileAngle * Mathf.Deg2Rad) * distance;
        _yTileDistance = Mathf.Sin(_calculatedTileAngle * Mathf.Deg2Rad) * distance;
        int i = 0;

        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                // StartCoroutine runs SpawnCell up to its first yield at once, so the counter
                // reaches rows*columns before the wait below begins.
                StartCoroutine(SpawnCell(r,c,i,tileDataCollection));
                i++;
            }
        }

        yield return new WaitUntil(() => _CellsToSpawn <= 0);
    }

    IEnumerator SpawnCell(int r, int c, int index, TileSeedInfo[] tileDataCollection)
    {
        _CellsToSpawn++;
        yield return new WaitForEndOfFrame();
        Cells[index] = Cell.Create(this, r, c, GetLocalPosition(r, c));
        Cells[index].SetTile(tileDataCollection[index]);
        _CellsToSpawn--;
    }

    public IOccupiable[] GetSpacesWithTag(string tag)
    {
        List<IOccupiable> spaces = new List<IOccupiable>();

        foreach( var cell in Cells)
        {
            //Only put the actual tile in if it has one
            if (cell.TileSeedData != null && cell.TileSeedData.MatchesTag(tag))
            {
                // A cell with no tile object is returned itself; otherwise its tile is returned,
                // in row-major order.
                if(cell.Tile == null)
                {
                    spaces.Add((IOccupiable)cell);
                }
                else
                {
                    spaces.Add((IOccupiable)cell.Tile);
                }
            }
        }

        return spaces.ToArray();
    }
    #endregion
}
