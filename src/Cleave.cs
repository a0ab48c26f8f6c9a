/*
 * A melee sweep that damages every space within a fixed radius of the actor's dominant space,
 * except the spaces the actor itself occupies. UpdateEffectedTiles maps those spaces to their
 * tiles for telegraphing. ExecuteAbility spawns the proc effect, then starts damage on each space,
 * one hit every 0.1 seconds, and finally starts a two-whoosh sound sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class Cleave : Ability
{

    public int Range = 1;

    public EffectFactory.Effect AttackEffect;

    private float _DelayBetweenAttacks = 0.1f;

    protected override IEnumerator ExecuteAbility()
    {
        PlayProcEffect();

        List<IOccupiable> attackables = GetAttackables();

        foreach (var space in attackables)
        {
            // Skips any space that holds the attacker itself.
            if (space.OccupiedActors.Contains(Actor))
                continue;

            // Damage runs as its own coroutine, so this loop only waits the stagger delay between
            // spaces, not for each hit to finish.
            StartCoroutine(((IAttackable)space).ApplyDamage(Actor.AttackPower, Actor.gameObject, Actor.FacingDirection, DamageType.Normal));
            yield return new WaitTimeScaleIndependent(_DelayBetweenAttacks);
        }

        // Hosted by GameInfo, so the two whooshes play out on their own.
        GameInfo.StartChildCoroutine(PlaySfxSequence());

        yield return new WaitForSeconds(0.1f);
    }

    public IEnumerator PlaySfxSequence()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.LightAttackWiff, false, 1.0f, 1.0f, false);
        yield return new WaitTimeScaleIndependent(0.1f);
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.LightAttackWiff, false, 1.0f, 1.0f, false);
    }

    public void PlayProcEffect()
    {
        AttackEffect.Spawn(Actor.CenterOfMass);
    }

    public override void UpdateEffectedTiles()
    {
        if (Actor.DominateSpace == null)
        {
            EffectedTiles = new TileBase[0];
            return;
        }

        List<IOccupiable> neighbors = GetAttackables();

        List<TileBase> tiles = new List<TileBase>();
        foreach (IOccupiable neighbor in neighbors)
        {
            if (neighbor is Cell)
            {
                // A cell maps to its parent tile, and AddIfUnique collapses several cells on one
                // tile into a single telegraph.
                tiles.AddIfUnique(((Cell)neighbor).Tile);
            }
            else if (neighbor is TileBase)
            {
                tiles.AddIfUnique((TileBase)neighbor);
            }
        }

        EffectedTiles = tiles.ToArray();
    }

    public List<IOccupiable> GetAttackables()
    {
        // Uses a fixed radius of 1.5, independent of Range, and filters out spaces the actor
        // occupies.
        return Actor.DominateSpace.GetSpacesInRadius(1.5f)
            .Where(s => s.OccupiedActors.Contains(Actor) == false).ToList();
    }
}
