/*
 * Animates a start-menu frame by setting the Animator's "Visable" bool and returning a DOTween
 * Sequence whose whole length is AnimationTime, since the callback takes no time, so callers
 * waiting on it wait for that interval.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartMenuFrame : Module
{
    public RectTransform Floor;
    public Animator Animator;
    public float AnimationTime = 1.0f;

    public override Sequence AnimateIn()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
            Animator.SetBool("Visable", true);
        });
        sequence.AppendInterval(AnimationTime);
        return sequence;
    }

    public override Sequence AnimateOut()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
            Animator.SetBool("Visable", false);
        });
        sequence.AppendInterval(AnimationTime);
        return sequence;
    }
}
