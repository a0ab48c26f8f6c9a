/*
 * Before the player's attack lands, it takes an item from each hit actor that is an ActorBase with
 * a non-empty inventory and plays an effect on that actor. It returns true if any item was taken.
 */
using System.Linq;
using UnityEngine;

public class StickyFingersPerk : PerkBase
{
    public EffectFactory.Effect OnProcEffect;

    public override bool OnPlayerAboutToHitActors(System.Collections.Generic.List<IGridActor> hitActors, int amount)
    {
        var result = false;

        foreach (var actor in hitActors)
        {
            if (TakeItem(actor))
                result = true;
        }

        return result;
    }

    private bool TakeItem(IGridActor gridActor)
    {
        var actor = gridActor as ActorBase;
        // Actors that are not ActorBase are skipped and never count toward the result.
        return actor != null && TakeItem(actor);
    }

    private bool TakeItem(ActorBase actor)
    {
        if (actor.Inventory == null || !actor.Inventory.Items.Any())
            return false;

        OnProcEffect.Spawn(actor.CenterOfMass);

        StartCoroutine(actor.Inventory.TakeItem(GameInfo.Player));
        return true;
    }
}
