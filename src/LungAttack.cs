/*
 * Lunges one space forward: damages the facing tile, then moves the actor into it if that tile can
 * be entered.
 */
using System.Collections;
using UnityEngine;

public class LungAttack : Ability
{
    protected override IEnumerator ExecuteAbility()
    {
        if (EffectedTiles.Length == 0) yield break;

        var tile = EffectedTiles[0];
            
        yield return tile.ApplyDamage(Actor.AttackPower, gameObject, Actor.FacingDirection);
        // The move check runs only after the damage coroutine has finished.
        if (tile.CanMoveInto(Direction.None, true, false))
            yield return Actor.PeformMove(tile, Actor.FacingDirection, true, false);
    }

    public override void UpdateEffectedTiles()
    {
        if(Actor.DominateSpace == null)
        {
           EffectedTiles = new TileBase[0];
            return;
        }

        Datatypes.TileHitTraceInfo tileTrace = Actor.DominateSpace.Trace(Actor.FacingDirection, true, 1, true);
        EffectedTiles = tileTrace.HitSpaces;
    }
}
