/*
 * Named mask grid whose tile array is sized rows times columns in row-major order and filled with
 * fresh TileSeedInfo entries, so no slot starts null.
 */
using UnityEngine;

public class FloorMask
{
    public string Name
    {
        get; set;
    }

    TileSeedInfo[] _TileData;
    
    int _RowCount;
    int _ColumnCount;

    public FloorMask(string name, int rows, int columns)
    {
        Name = name;
        _RowCount = rows;
        _ColumnCount = columns;
        _TileData = new TileSeedInfo[_RowCount * _ColumnCount];

        for (int i = 0; i < _TileData.Length; i++)
        {
            _TileData[i] = new TileSeedInfo();
        }
    }
}
