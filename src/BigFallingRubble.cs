/*
 * Drops rubble from StartHeight above a target onto it over a randomised duration, with repeating
 * scrolling text, an impact sound just before landing and a hit effect where it lands; PeformHit
 * then bounces it away and destroys it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     This class see's rouble lowered onto the level.
/// </summary>
public class BigFallingRubble : MonoBehaviour
{
    public GameObject Visual;

    [Header("Falling")]
    public float StartHeight = 30f;
    public float FallingDuration;
    public float DurationOffset;
    public Ease FallEase;

    public EffectFactory.Effect OnHitEffect;

    [Header("PostHit")]
    public Vector3 PostHitTargetRelativePosition;
    public float PostHitJumpHeight = 10f;
    public float PostHitJumpDuration = 1f;
    public Ease PostHitEase = Ease.Linear;

    [Header("Scrolling Test")]
    public float ScorllingTextDuration = 1f;
    public float TextFrequency = 1f;
    public string ScrollingTextValue = "AH";

    public IEnumerator PerformFall(Transform target)
    {
        this.transform.position = new Vector3(target.position.x, target.position.y + StartHeight, target.position.z);
        // Random.Range on floats includes both ends, e.g. FallingDuration 1 and DurationOffset
        // 0.25 give a fall between 0.75 and 1.25 seconds.
        var duration = FallingDuration + UnityEngine.Random.Range(-DurationOffset, DurationOffset);

        StartCoroutine(ScrollingText(duration));
        // Starts 0.2 seconds before the tween ends so the sound lines up with the landing.
        StartCoroutine(PlayBonkSound(duration-0.2f));

        yield return transform.DOMove(target.position, duration).SetEase(FallEase).WaitForCompletion();

        OnHitEffect.Spawn(transform.position);
    }

    IEnumerator PlayBonkSound(float delay)
    {
        yield return new WaitForSeconds(delay);

        AudioHelper.PlaySfx(GameInfo.SfxLibrary.SpellSuperImpact);
    }

    public IEnumerator ScrollingText(float duration)
    {
        var step = duration / TextFrequency; 
        var t = 0f;
        // t grows by step each pass, e.g. duration 0.5 and TextFrequency 1 give step 0.5, so text
        // spawns at t 0 and 0.5 before the loop exits.
        while(t <= duration)
        {
            ScrollingCombatText.Spawn(this.transform.position, ScrollingTextValue, ScorllingTextDuration, Color.white, Ease.OutBack);
            t += step;
            yield return new WaitForSeconds(step);
        }
    }

    public IEnumerator PeformHit()
    {
        StartCoroutine(ScrollingText(PostHitJumpDuration));

        var targetPosition = this.transform.position + PostHitTargetRelativePosition;
        yield return this.transform.DOJump(targetPosition, PostHitJumpHeight, 1, PostHitJumpDuration).SetEase(PostHitEase).WaitForCompletion();
        // The object is destroyed once the jump completes, so PeformHit must be the last call made
        // on this instance.
        Destroy(this.gameObject);
    }
}
