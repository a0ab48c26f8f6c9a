/*
 * Runs a spin attack for the player: collects attackables within 1.5 of the actor's space,
 * excluding any holding the actor, reports them to the empowered attack effects, then starts one
 * attack per target with a short unscaled gap before playing two swing sounds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Utilites;

public class WhirlWindAttackStatus : PotionStatus
{

    private float _Range = 1.5f;
    private float _DelayBetweenAttacks = 0.1f;

    public List<IAttackable> GetAttackables()
    {
        return Actor.DominateSpace.GetAttackablesInRadius(_Range).
            Where(s => !s.OccupiedActors.Contains(Actor)).ToList();
    }

    public IEnumerator Attack(GridPlayerController player)
    {
        PlayProcEffect();
        var attackTargets = GetAttackables();
        player.EmpoweredAttackEffectCtrl.OnAttack(attackTargets.Cast<IOccupiable>().ToList());
        foreach (var attackable in attackTargets)
        {
            if (!attackable.OccupiedActors.Contains(player))
            {
               
                // Attacks are not awaited, so they overlap: with three targets they start at 0,
                // 0.1 and 0.2 seconds of real time.
                StartCoroutine(player.Attack(attackable, true));
                AudioHelper.PlaySfx(Sfx.PlayerSwings);

                yield return new WaitTimeScaleIndependent(_DelayBetweenAttacks);
            }
        }
        GameInfo.StartChildCoroutine(PlaySfxSequence());
    }

    public IEnumerator PlaySfxSequence()
    {
        AudioHelper.PlaySfx(Sfx.LightAttackWiff);
        yield return new WaitTimeScaleIndependent(0.1f);
        AudioHelper.PlaySfx(Sfx.LightAttackWiff);
    }

    public void PlayProcEffect()
    {
        SpawnProcedEffect();
    }
}
