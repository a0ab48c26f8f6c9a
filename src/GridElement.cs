/*
 * Serializable row and column counts with a flat element array, plus a tile-type variant.
 */
using System;

[Serializable]
public class GridElement<T> {
    public int Rows;
    public int Columns;
    public T[] Grid;
}

[Serializable]
public class BaseTileGridElement : GridElement<TileType> {
    
}
