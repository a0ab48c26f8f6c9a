/*
 * Base throw ability: after a fixed release delay it spawns a projectile at the actor's space,
 * hands it to a child coroutine for flight, and waits until it lands or is destroyed. Its affected
 * tiles are a straight trace from the actor along its facing for Range tiles. Derived abilities
 * such as ThrowPotion override the spawn and tile logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ThrowProjectile : Ability {
    public GridProjectile SpawnedProjectile;

    public Transform ProjectileAsset;
    public int Range = 5;
    public int MinRange = 0;
    public float ProjectileSpeed = 50f;
    [Range(.01f, 2f)] public float ThrowHeightCoef = .25f;
    public float ThrownAnimation_ProjectileReleaseTime = .1f;
    public Vector3 ThrowOrginOffset;
    public Vector3 ThrowHitActorOffset;

    private const string ThrowAnimationEventName = "Throw";
    public bool m_WaitingOnAnimationEvent;

    protected override IEnumerator ExecuteAbility() {
        // The origin space is captured before the delay, so the projectile starts where the actor
        // stood when the ability began.
        var orginSpace = Actor.DominateSpace;
        Logger.Debug("Executing throw projectile ability");
        m_WaitingOnAnimationEvent = true;
        yield return new WaitForSeconds(ThrownAnimation_ProjectileReleaseTime);

        
        yield return SpawnProjectile(orginSpace);
        yield return new WaitUntil(() => true);
    }

    public virtual IEnumerator SpawnProjectile(IOccupiable space) {
        if (space == null) {
            yield break;
        }
        
        var projectileObject = ((Transform) Instantiate(ProjectileAsset, space.transform.position + ThrowOrginOffset, Quaternion.identity));
        var projectile = projectileObject.GetComponent<GridProjectile>();
        projectile.Source = gameObject;

        SpawnedProjectile = projectile;
        
        GameInfo.StartChildCoroutine(projectile.Init(space, Actor.FacingDirection, Range, Actor.BaseAttackPower, space.StandPosition + ThrowOrginOffset));

        // The wait ends when the projectile reports travel complete or its object is destroyed,
        // which Unity's null comparison treats as null.
        yield return new WaitWhile(() => projectile != null && !projectile.ProjectileTravelCompleted());
    }

    public override void UpdateEffectedTiles() {
        if (Actor.DominateSpace == null) {
            EffectedTiles = new TileBase[] {};
            return;
        }

        var trace = Actor.DominateSpace.Trace(Actor.FacingDirection, false, Range, true);
        EffectedTiles = trace.HitSpaces;
    }
}
