/*
 * A coroutine that sets the sign to startY while keeping its x, shows the number, turns the
 * Animator's "Visible" on, tweens to endY over Duration with MoveEase, and hides the sign once the
 * tween completes. It does nothing unless the caller starts or yields it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TurboSlammerSignModule : Module
{
    public Animator AnimationCtrl;
    public Ease MoveEase;
    public float Duration;
    public Text NumberText;

    public IEnumerator PerformSequence(float startY, float endY, int number)
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, startY);
        NumberText.text = number.ToString();
        AnimationCtrl.SetBool("Visible", true);
        yield return rt.DOAnchorPos(new Vector2(rt.anchoredPosition.x, endY), Duration).SetEase(MoveEase).WaitForCompletion();
        AnimationCtrl.SetBool("Visible", false);
    }
}
