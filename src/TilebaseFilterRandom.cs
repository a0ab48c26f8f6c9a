/*
 * Random tiles for boss spawns. On top of the history rule, a tile is invalid when it lies closer
 * than MinDistanceFromLastPicks (grid distance) to any remembered pick, and, with OnlyCanMoveInto,
 * when nothing can move into it. The count draw asks for several tiles at once; since those picks
 * enter the history one by one, tiles of one draw also keep the distance from each other.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;

public class TilebaseFilterRandom : FilteredRandom<TileBase>
{
    public float MinDistanceFromLastPicks;

    public bool OnlyCanMoveInto;

    public TilebaseFilterRandom(IEnumerable<TileBase> tiles, int historyLength) : base(tiles, historyLength)
    {
        AllowInvalidAfterExaustedAttempts = false;
    }

    /// <summary>
    /// Draws up to count tiles; when no valid tile is left the list ends early.
    /// </summary>
    public List<TileBase> GetNextRandom(int count)
    {
        var picks = new List<TileBase>();

        for (int i = 0; i < count; i++)
        {
            var pick = GetNextRandom();
            if (pick == null)
            {
                break;
            }

            picks.Add(pick);
        }

        return picks;
    }

    protected override bool InvalidPick(TileBase pick)
    {
        return base.InvalidPick(pick)
               || (OnlyCanMoveInto && !pick.CanMoveInto(Direction.None))
               || _History.Any(last => last.GetDistance(pick) < MinDistanceFromLastPicks);
    }
}
