/*
 * Shakes or punches this transform's position with one shared tween, killing any running tween
 * first and returning the local position to zero on completion.
 */
using DG.Tweening;
using UnityEngine;

public class CameraShake : Singleton<CameraShake>
{
    private Tweener tween;
    
    public static void Play(float duration = 1f, float strength = 1f, bool fadeOut = true, Ease ease = Ease.Linear, int vibro = 10, float randomness = 90f)
    {
        Instance.Shake(duration, strength, ease, fadeOut, vibro, randomness);
    }

    public void Shake(float duration, float strength, Ease ease, bool fadeOut, int vibro, float randomness)
    {
        if(tween != null)
        {
            tween.Kill();
        }

        tween = this.transform.DOShakePosition(duration, strength, vibro, randomness, fadeOut: fadeOut).SetEase(ease).OnComplete(()=> { ResetPosition(); });
    }

    public void Punch(Vector3 direction, float stength, float duration, int vibro, float elasticity, Ease ease)
    {
        if (tween != null)
        {
            tween.Kill();
        }

        // Needed because Kill skips the old OnComplete; without it the punch would start from the
        // previous tween's offset.
        ResetPosition();

        // The direction is normalized before scaling, e.g. (0, 3, 0) with strength 2 punches by
        // (0, 2, 0).
        tween = this.transform.DOPunchPosition(direction.normalized * stength, duration, vibro, elasticity).SetEase(ease).OnComplete(() => { ResetPosition(); });
    }

    public void ResetPosition()
    {
        this.transform.localPosition = Vector3.zero;
    }
}
