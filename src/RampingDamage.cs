/*
 * Each hit raises DamageModifier by one, up to Max (3 by default), and any damage taken resets it
 * to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class RampingDamage : PerkBase
{
    public int Max = 3;

    public override bool OnPlayerHitActors(List<IGridActor> hitActors, int amount)
    {
        DamageModifier = Mathf.Min(Max, DamageModifier + 1);
        return true;
    }

    public override bool OnPlayerTakenDamage(object source, int amount)
    {
        DamageModifier = 0;
        return true;
    }
}
