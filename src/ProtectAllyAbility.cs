/*
 * Links an actor to one nearby ally through a permanent source status. Setup attaches that status
 * to the owner. Each execution then pairs it with the most injured eligible actor within Range
 * tiles, or unpairs when none qualifies. The eligibility check stops sources from protecting one
 * another and keeps an actor from being claimed by a second source.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class ProtectAllyAbility : Ability {
    public int Range = 5;

    private ProtectAllySourceActorStatus _protectSourceStatus;
    public Transform OriginTransform;

    public override void InitAbilityBehavior() {
        // The source status lasts forever on the owner and must exist before ExecuteAbility or
        // Deactivate run, since both use it directly.
        _protectSourceStatus = ActorStatusFactory.ApplyStatus<ProtectAllySourceActorStatus>(((IGridActor) Actor), Actor, StatusDurationType.Forever, 1);

        _protectSourceStatus.BeamOrginTransform = OriginTransform;
        
        base.InitAbilityBehavior();
    }

    public void Deactivate() {
        _protectSourceStatus.Unpair();
    }
    protected override void PlayReadyAbilityEffects() {
    }
    protected override void PlayHitEffects() {
    }
    protected override void PlayMissEffects() {
    }

    protected override IEnumerator ExecuteAbility() {
        var possibleTargets = Actor.DominateSpace.GetTilesInRadius(Range)
            .SelectMany(space => space.OccupiedActors.Where(actor => CanActorBeProtected(actor)))
            .ToList();
        if (possibleTargets.Any()) {
            // Lowest health percent wins: with candidates at 40% and 75%, the actor at 40% is
            // paired.
            possibleTargets = possibleTargets.OrderBy(t => t.GetCurrentHealthPercent()).ToList();
            _protectSourceStatus.Pair(possibleTargets.First());
        } else {
            _protectSourceStatus.Unpair();
        }
        yield return new WaitForSeconds(.2f);
    }

    public override void UpdateEffectedTiles() {
     
    }

    private bool CanActorBeProtected(IGridActor actor) {
        if (actor is GridPlayerController) {
            return false;
        }

        if (actor is MirrorMasterEnemy) {
            return false;
        }

    
        if (actor.IsDieing()) {
            return false;
        }

        if (!actor.CanBeEffectedByStatuses) {
            return false;
        }

        if (ActorStatusFactory.HasActorStatus<ProtectAllySourceActorStatus>(actor)) {
            return false;
        }

        ProtectAllyTargetActorStatus targetStatus;
        if (ActorStatusFactory.TryToGetActorStatus(actor, out targetStatus)) {
            // An actor that already carries a target status stays eligible only when it is this
            // source's current target, so re-running can keep the existing pair.
            if (!_protectSourceStatus || _protectSourceStatus.Target != targetStatus) {
                return false;
            }
        }

        return true;
    }
}
