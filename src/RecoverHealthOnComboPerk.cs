/*
 * Heals HealAmount after every ConsecutiveHitPerProc attacks that hit, counting each attack once
 * however many actors it hits. A move without attacking resets the count.
 */
using System.Collections.Generic;

public class RecoverHealthOnComboPerk : PerkBase
{
    public int HealAmount = 1;
    public int ConsecutiveHitPerProc = 3;
    private int _ConsecutiveHits;

    public override bool OnPlayerHitActors(List<IGridActor> hitActors, int amount)
    {
        _ConsecutiveHits++;
        if (_ConsecutiveHits >= ConsecutiveHitPerProc)
        {
            ProcHeal();
            return true;
        }

        return false;
    }

    public override bool OnPlayerMoveWithoutAttacking()
    {
        _ConsecutiveHits = 0;
        return false;
    }

    private void ProcHeal()
    {
        GameInfo.Player.HealthCtrl.HealDamage(HealAmount, this);
        // Resetting after the heal means that, with the default of 3, the sixth consecutive hit
        // heals again.
        _ConsecutiveHits = 0;
    }
}
