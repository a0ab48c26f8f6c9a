/*
 * Mirrors and turns a floor's seed grid. The grid is a flat array in row-major order, so row r,
 * column c sits at index r * columns + c, as Grid and FloorPlan read it. Each helper returns a new
 * array and leaves the given one and its seeds untouched: only the positions of the seeds change.
 */
public static class TileSeedInfoExtensions
{
    /// <summary>
    /// Reverses the order of the rows: row 0 becomes the last row.
    /// </summary>
    public static TileSeedInfo[] FlipRows(this TileSeedInfo[] tiles, int rows, int columns)
    {
        var flipped = new TileSeedInfo[tiles.Length];

        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                flipped[r * columns + c] = tiles[(rows - 1 - r) * columns + c];
            }
        }

        return flipped;
    }

    /// <summary>
    /// Reverses the order of the columns inside every row: column 0 becomes the last column.
    /// </summary>
    public static TileSeedInfo[] FlipColumns(this TileSeedInfo[] tiles, int rows, int columns)
    {
        var flipped = new TileSeedInfo[tiles.Length];

        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                flipped[r * columns + c] = tiles[r * columns + (columns - 1 - c)];
            }
        }

        return flipped;
    }

    /// <summary>
    /// Transposes the grid, so the seed at row r, column c moves to row c, column r, and swaps
    /// the row and column counts to match: a 3 x 5 grid comes back as 5 x 3.
    /// </summary>
    public static TileSeedInfo[] SwapRowsAndColumns(this TileSeedInfo[] tiles, ref int rows, ref int columns)
    {
        var swapped = new TileSeedInfo[tiles.Length];

        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                swapped[c * rows + r] = tiles[r * columns + c];
            }
        }

        var oldRows = rows;
        rows = columns;
        columns = oldRows;

        return swapped;
    }
}
