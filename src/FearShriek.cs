/*
 * Applies fear to every actor within Radius of the actor's tile, excluding its own tile. The
 * player is feared for Player_FearDuration turns and everyone else for NPC_FearDuration turns.
 */
using System.Collections;
using Assets.Scripts.Utilites;
using UnityEngine;

public class FearShriek : Ability
{
    public int NPC_FearDuration = 3;
    public int Player_FearDuration = 2;
    public int Radius = 2;


    public override void UpdateEffectedTiles()
    {
        if (Actor.DominateSpace == null)
        {
            EffectedTiles = new TileBase[0];
            return;
        }

        TileBase target = (TileBase)Actor.DominateSpace;
        var hitTiles = new System.Collections.Generic.List<TileBase>();

        foreach (TileBase tile in Actor.Floor.Tiles)
        {
            if (tile == target)
                continue;

            // Uses the same round-up distance test. With Radius 2, a tile at distance 2.5 rounds
            // to 3 and is excluded.
            if (Mathf.CeilToInt(target.GetDistance(tile)) <= Radius)
                hitTiles.Add(tile);
        }

        EffectedTiles = hitTiles.ToArray();
    }

    protected override IEnumerator ExecuteAbility()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.SpellChargeTrigger[0], false, 1.0f, 1.0f, false);

        foreach (var tile in EffectedTiles)
        {
            foreach (IGridActor actor in tile.OccupiedActors)
            {
                // The duration depends only on whether the actor is the player; all others,
                // enemies included, get the NPC duration.
                int duration = actor is GridPlayerController ? Player_FearDuration : NPC_FearDuration;
                ActorStatusFactory.ApplyStatus<FearActorStatus>(actor, Actor.gameObject, Scripts.Model.StatusDurationType.Turns, duration);
            }
        }

        yield break;
    }
}
