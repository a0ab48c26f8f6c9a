/*
 * Moves actors by portal in two phases. TeleportAway optionally snaps the actor to its source,
 * plays an effect and sound, removes it from all tiles, waits and then hides it. TeleportTo moves
 * the actor by a tween or under a screen fade, shows it at the destination and waits a settle
 * time. The tile overload then enters the tile, pushes every other occupant to a free space and
 * damages it. TeleportTravel chains the two phases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PortalController : Singleton<PortalController>
{
    public int TeleportDamage = 1;

    public float PortalProcingTime = 0.5f;

    public float PostTeleportTime = 0.5f;

    public float PostTeleportTime_FromFade = 0.5f;

    public AnimationCurve TravelDistanceSpeedCurve;

    public float TravelTimeScale = 2f;

    [Header("Fade")]
    public float beforeFadeDuration = 0.5f;

    public float FadeInDuration = 0.5f;

    public float FadeHoldDuration = 0.5f;

    public float FadeFromDuration = 1;

    public IEnumerator TeleportAway(ActorBase actor, IOccupiable from)
    {
        if (from != null)
        {
            actor.SetStandingPosition(from);
        }

        Singleton<EffectFactory>.Instance.PortalProc_Effect.Spawn(actor.ActorPosition, null);
        PlayTeleportSfx(actor);

        // The actor leaves its tiles before it disappears, so it occupies no tile during the
        // transit.
        actor.LeaveAll(true);

        yield return new WaitTimeScaleIndependent( PortalProcingTime );

        actor.SetVisable(false);
    }

    private void PlayTeleportSfx(ActorBase actor)
    {
        if (actor is GridPlayerController)
        {
            AudioHelper.PlaySfx( Singleton<GameInfo>.Instance.MainSfxLib.PlayerTeleport );
        }
        else
        {
            AudioHelper.PlaySfx( Singleton<GameInfo>.Instance.MainSfxLib.EnemyTeleport );
        }
    }

    public IEnumerator TeleportTo(ActorBase actor, IOccupiable to, PortalController.TeleportTransitionStyle style)
    {
        yield return TeleportTo(actor, to.StandPosition, style);

        actor.Enter(to, true);

        // Copied to an array so that pushing occupants away cannot change the sequence being
        // iterated. Each occupant must be an ActorBase, or the cast throws.
        IGridActor[] actorsOnTile = to.OccupiedActors.ToArray();

        foreach (IGridActor actorToHit in actorsOnTile)
        {
            var hitActor = (ActorBase)actorToHit;

            if (hitActor != actor)
            {
                // Each other occupant is pushed off and then takes TeleportDamage, one occupant at
                // a time.
                yield return hitActor.PushToClosestFreeSpace();
                yield return hitActor.ApplyDamage(TeleportDamage, actor, Direction.None);
            }
        }
    }

    public IEnumerator TeleportTo(ActorBase actor, Vector3 to, PortalController.TeleportTransitionStyle style)
    {
        switch (style)
        {
            case TeleportTransitionStyle.normal:
                // For example, a distance of 4 with TravelTimeScale 2 gives 2, and the curve's
                // value at 2 becomes the travel time in seconds.
                float distance = Vector3.Distance( actor.ActorPosition, to );

                float travelTime = distance / TravelTimeScale;

                float time = TravelDistanceSpeedCurve.Evaluate(travelTime);

                // The tween is not awaited directly. The wait below uses the same duration, and
                // the position is then set exactly.
                actor.transform.DOMove(to, time);

                yield return new WaitTimeScaleIndependent(time);

                actor.SetStandingPosition(to);

                break;
            case TeleportTransitionStyle.fade:
                // The fade sequence is: pause, fade to black, move while the screen is black,
                // hold, then fade back in, with each step waited out in full.
                yield return new WaitTimeScaleIndependent(beforeFadeDuration);

                EffectsController.StartFade(Color.black, FadeInDuration);

                yield return new WaitTimeScaleIndependent(FadeInDuration);

                actor.SetStandingPosition(to);

                yield return new WaitTimeScaleIndependent(FadeHoldDuration);

                EffectsController.StartFadeFromBlack(FadeFromDuration);

                yield return new WaitTimeScaleIndependent(FadeFromDuration);

                break;
            default:
                break;
        }

        // Both styles meet here for the arrival effect, the sound, a short pause, and then the
        // actor is made visible again.
        Singleton<EffectFactory>.Instance.PortalProc_Effect.Spawn(to, null);

        PlayTeleportSfx(actor);

        yield return new WaitTimeScaleIndependent(0.1f);

        actor.SetVisable(true);

        switch (style)
        {
            case TeleportTransitionStyle.normal:
                yield return new WaitTimeScaleIndependent(PostTeleportTime);
                break;
            case TeleportTransitionStyle.fade:
                yield return new WaitTimeScaleIndependent(PostTeleportTime_FromFade);
                break;
            default:
                break;
        }
    }

    public IEnumerator TeleportTravel(ActorBase actor, IOccupiable from, IOccupiable to, PortalController.TeleportTransitionStyle style)
    {
        yield return TeleportAway(actor, from);
        yield return TeleportTo(actor, to, style);
    }

    public IEnumerator TeleportTravel(ActorBase actor, IOccupiable from, Vector3 to, PortalController.TeleportTransitionStyle style)
    {
        yield return TeleportAway(actor, from);
        yield return TeleportTo(actor, to, style);
    }

    public enum TeleportTransitionStyle
    {
        normal = 0,
        fade = 1
    }
}
