/*
 * Adds a component that uses DOTween to tween the GameObject's scale toward a target X and Y over
 * a duration.
 */
using DG.Tweening;
using UnityEngine;

public class SliverSpriteEffect : MonoBehaviour
{
    public float Duration;
    public float EndX, EndY;
    private float StartX, StartY;
    private float CurrentTime;
    private bool Lerping = false;

    public static SliverSpriteEffect StartSliverEffect(GameObject go, float targetX, float targetY, float duration)
    {
        SliverSpriteEffect effect = go.AddComponent<SliverSpriteEffect>();
        effect.StartLerping(targetX, targetY, duration);

        return effect;
    }

    public void StartLerping(float targetX, float targetY, float duration)
    {
        // The two-argument Vector3 has z set to 0, so the tween also scales depth down to 0.
        transform.DOScale(new Vector3(targetX, targetY), duration);
    }
}
