/*
 * Hops an item in one arc between two anchored positions while its size tweens between two sizes
 * over the same JumpDuration.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class JumpingItemUi : MonoBehaviour
{
    public float JumpPower = 5f;
    public float JumpDuration = 0.5f;
    public Ease SizeEase;
    public Ease JumpEase;

    private RectTransform _RectTransform;

    private void Awake()
    {
        _RectTransform = GetComponent<RectTransform>();
    }
    public Sequence GetJumpSequence(Vector2 from, Vector2 to, Vector2 startSize, Vector2 endSize)
    {
        transform.localScale = Vector3.one;
        _RectTransform.anchoredPosition = from;
        _RectTransform.sizeDelta = startSize;
        // The size tween runs on its own, outside the returned sequence, so killing the sequence
        // leaves it running.
        _RectTransform.DOSizeDelta(endSize, JumpDuration)
            .SetEase(SizeEase);
        return _RectTransform.DOJumpAnchorPos(to, JumpPower, 1, JumpDuration, false)
            .SetEase(JumpEase);
    }
}
