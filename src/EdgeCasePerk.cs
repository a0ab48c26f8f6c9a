/*
 * Grants damage reduction while the player stands on a tile with few usable neighbors, checked
 * again after every completed slide and on reaching a floor.
 */
using System.Linq;

public class EdgeCasePerk : PerkBase
{
    public int DamageReductionAmount = 1;

    public override bool OnPlayerCompletedSlide()
    {
        return UpdateProc();
    }

    public override bool OnFloorReached(FloorInfo floor)
    {
        return UpdateProc();
    }

    private bool UpdateProc()
    {
        var currentOccupiable = GameInfo.Player.DominateSpace;

        if(currentOccupiable != null)
        {
            // Only neighbors that are neither broken nor hidden count. Two or fewer triggers the
            // reduction, so three neighbors with one broken leaves two and triggers it.
            var occupableNeighborCount = currentOccupiable.GetNeighboringTiles().Count(t => t.Broken == false && t.Hidden == false);

            if(occupableNeighborCount <= 2)
            {
                DamageReductionModifier = DamageReductionAmount;
                StartBuff(Data.BuffData, false);

                return true;
            }
        }

        // Reached with no dominant space or with more than two open neighbors, so the reduction
        // and buff are cleared.
        DamageReductionModifier = 0;
        EndBuff(Data.BuffData, false);

        return false;
    }
}
