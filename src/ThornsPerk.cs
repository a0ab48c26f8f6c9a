/*
 * Strikes back when the player takes damage from a GameObject source. A coroutine finds attackable
 * tiles within radius of the player's tile and plays a proc effect and a swing sound. It then
 * starts an attack on each tile that does not hold the player, spacing them by
 * _DelayBetweenAttacks, and ends with two whiff sounds.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Utilites;
using System.Collections.Generic;

public class ThornsPerk : PerkBase
{
    public float radius = 1.5f;

    public override bool OnPlayerTakenDamage(object source, int amount)
    {
        if(source is GameObject)
        {
            StartCoroutine(RetaliateSquence());
        }

        // Returns false even when retaliation starts; PerkStore ignores the value.
        return false;
    }

    private IEnumerator RetaliateSquence()
    {
        var playerSpace = Player.DominateSpace as TileBase;
        var surroundedAttackables = playerSpace.GetAttackablesInRadius(radius);

        EffectFactory.Instance.Perk_Payback_Proc.Spawn(Player.CenterOfMass);
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.PlayerSwings);

        foreach (var attackable in surroundedAttackables)
        {
            // Skips the tile holding the player so the player never attacks itself.
            if(attackable.OccupiedActors.Contains(Player))
            {
                continue;
            }

            // determine direction
            playerSpace.GetDirectionTowards((IOccupiable)attackable);

            StartCoroutine(Player.Attack(attackable));

            yield return new WaitTimeScaleIndependent(_DelayBetweenAttacks);
        }

        AudioHelper.PlaySfx(GameInfo.SfxLibrary.LightAttackWiff);

        yield return new WaitTimeScaleIndependent(0.1f);

        AudioHelper.PlaySfx(GameInfo.SfxLibrary.LightAttackWiff);
    }

    private float _DelayBetweenAttacks = 0.1f;
}
