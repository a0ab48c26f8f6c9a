/*
 * Damages every space up to Range in the facing direction, then pauses 0.2 seconds.
 */
using System.Collections;
using UnityEngine;

public class Melee : Ability
{
    public int Range = 1;

    protected override IEnumerator ExecuteAbility()
    {
        foreach (var tile in EffectedTiles)
        {
            if(tile == null) continue;
            yield return tile.ApplyDamage(Actor.AttackPower, Actor.gameObject, Actor.FacingDirection);
        }

        yield return new WaitForSeconds(0.2f);
    }

    public override void UpdateEffectedTiles()
    {
        if(Actor.DominateSpace == null)
        {
           EffectedTiles = new TileBase[0];
            return;
        }

        // With the default Range of 1, the trace reaches one space.
        Datatypes.TileHitTraceInfo tileTrace = Actor.DominateSpace.Trace(Actor.FacingDirection, true, Range, true);
        EffectedTiles = tileTrace.HitSpaces;
    }
}
