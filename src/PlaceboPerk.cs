/*
 * Grants damage reduction while the player has any status. The check runs a short grace window
 * after each new turn and after each tile entered, so statuses applied within that window are
 * counted.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class PlaceboPerk : PerkBase
{
    public int DamageReduction = 1;
    public BuffData ReducedDamageBuff;
    bool _active;
    private float _GraceWindow = 0.2f; //delay after the player enters the tile before updating this perk

    public override bool OnNewTurn(int turnNumber)
    {
        StartCoroutine(DelayedCheck());
        return false;
    }

    public override bool OnPlayerEnterTile(TileBase tile)
    {
        StartCoroutine(DelayedCheck());
        return false;
    }

    private IEnumerator DelayedCheck()
    {
        yield return new WaitForSeconds(_GraceWindow);

        UpdateProc();
    }

    private bool UpdateProc()
    {
        var hasStatuses = GameInfo.Player.Statuses.Any();
        // Only a change of state touches the modifier and the buff. A repeated check with the same
        // result just returns it.
        if (_active == hasStatuses)
        {
            return hasStatuses;
        }

        _active = hasStatuses;
        if (hasStatuses)
        {
            DamageReductionModifier = DamageReduction;
            StartBuff(ReducedDamageBuff, false);
        }
        else
        {
            DamageReductionModifier = 0;
            EndBuff(ReducedDamageBuff, false);
        }

        return hasStatuses;
    }
}
