/*
 * Reduces damage while at least two neighbouring tiles hold an enemy. The reduction is computed
 * from the board each time DamageReductionModifier is read. After each new turn, a delayed check
 * starts or ends a buff to show whether the reduction applies.
 */
using Assets.Scripts.Utilites;
using System.Collections;
using System.Linq;
using UnityEngine;

public class SurroundedReducedDamagePerk : PerkBase
{
    public BuffData ProcBuffData;

    public override int DamageReductionModifier
    {
        get
        {
            if (!IsSurrounded())
            {
                return 0;
            }
            return DamageReductionAmount;
        }
    }

    public float CheckForProcTime = 0.5f;
    public int DamageReductionAmount = 1;

    private bool IsSurrounded()
    {
        var activeTile = Player.DominateSpace;
        if (activeTile == null)
        {
            return false;
        }

        var surroundedNeighborsCount =  activeTile.GetNeighboringTiles().Where(t => t.OccupiedActors.Any(a => a is GridEnemyController)).Count();

        // Counts tiles, not enemies: two enemies on the same neighbouring tile count once. Two
        // separate enemy tiles are needed to proc.
        return surroundedNeighborsCount >= 2;
    }

    public override bool OnNewTurn(int turnNumber)
    {
        StartCoroutine(CheckForProcUpdate());

        return base.OnNewTurn(turnNumber);
    }

    private IEnumerator CheckForProcUpdate()
    {
        yield return new WaitForSeconds(CheckForProcTime);

        if(IsSurrounded())
        {
            StartBuff(ProcBuffData);
        }
        else
        {
            EndBuff(ProcBuffData);
        }
    }
}
