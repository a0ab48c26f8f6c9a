/*
 * Spawns floating combat text that drifts by an offset, fades out and destroys itself; nothing
 * spawns when the debug controller's ShowUi is off.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollingCombatText : MonoBehaviour {

    Text textElement;

    public CanvasGroup canvasGroup;
    public Vector3 RelativeOffset;
    public Ease MoveEase;
    public float FadeDuration = .2f;
    
    public static void Spawn(Vector3 position, string text, float duration)
    {
        // Defaults to white text and an OutBack move ease.
        Spawn(position, text, duration, Color.white);
    }

    public static void Spawn(Vector3 position, string text, float duration, Color color, Ease moveEase = Ease.OutBack)
    {        
        if (!Singleton<DebugController>.Instance.ShowUi)
        {
            return;
        }

        GameObject go = Instantiate(Singleton<EffectFactory>.Instance.ScrollingCombatTextAsset, position, Quaternion.identity);
        ScrollingCombatText scrollingCombatText = go.GetComponent<ScrollingCombatText>();
        scrollingCombatText.Initialize(text, duration, color, moveEase);
    }

    public void Initialize(string text, float duration, Color color, Ease moveEase)
    {
        textElement = GetComponent<Text>();
        textElement.text = text;
        textElement.color = color;
        // Replaces the inspector's MoveEase with the one passed in.
        MoveEase = moveEase;

        StartCoroutine(AnimationSequence(duration));
    }

    IEnumerator AnimationSequence(float duration)
    {
        // SetRelative makes RelativeOffset a displacement from the spawn point rather than a world
        // position.
        transform.DOMove(RelativeOffset, duration).SetEase(MoveEase).SetRelative();

        yield return new WaitForSeconds(duration);

        canvasGroup.DOFade(0f, FadeDuration);

        yield return new WaitForSeconds(FadeDuration);

        // Lifetime is duration plus FadeDuration; for example, 1 s plus the default 0.2 s gives
        // 1.2 s.
        Destroy(gameObject);
        yield break;
    }
}
