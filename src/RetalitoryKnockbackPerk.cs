/*
 * When the damage source is a GameObject, it pushes every attackable non-player actor within
 * radius of the player's tile one tile away. Each push uses the direction from the player's tile
 * toward that target and is a short slide knockback.
 */
using System.Linq;
using Assets.Scripts.Utilites;

public class RetalitoryKnockbackPerk : PerkBase
{
    public float radius = .5f;
    const float KnockbackDuration = .1f;

    public override bool OnPlayerTakenDamage(object source, int amount)
    {
        if (source is UnityEngine.GameObject)
        {
            // The cast requires the player's dominant space to be a TileBase whenever damage
            // arrives from a GameObject.
            TileBase sourceTile = (TileBase)Player.DominateSpace;

            foreach (IAttackable attackable in sourceTile.GetAttackablesInRadius(radius: radius))
            {
                Direction dir = sourceTile.GetDirectionTowards((IOccupiable)attackable, true);

                // Iterating a copy keeps the loop valid if a knockback changes the occupant list.
                foreach (IGridActor actor in attackable.OccupiedActors.ToList())
                {
                    if (actor is ActorBase)
                    {
                        ActorBase victim = (ActorBase)actor;

                        if (victim.CanBeAttacked && victim != Player)
                        {
                            StartCoroutine(victim.ApplyKnockback(dir, 1, KnockbackType.Slide, KnockbackDuration));
                        }
                    }
                }
            }
        }
        return false;
    }
}
