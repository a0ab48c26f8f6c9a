/*
 * Pulses a coloured ring for Duration seconds and then destroys itself. Perform runs a frame loop
 * that starts a ring tween whenever its countdown reaches zero. Each ring takes a colour from the
 * game palette, and the countdown is reset from the TimeBetweenSpawns curve at the elapsed time.
 * Each ring resets Graphic to StartScale and tweens its alpha and scale toward 1 over the ring
 * duration.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PowerAura : MonoBehaviour
{
    public AnimationCurve DurationOfSpawns;

    public AnimationCurve TimeBetweenSpawns;

    public SpriteRenderer Graphic;

    public Vector3 StartScale;

    public Ease ScaleEase;

    public Ease FadeEase;

    public float Duration = 10;

    private FilteredRandom<Color> _RndColor;

    public void Start()
    {
        // The palette is the five GameStatsData colours, drawn through a FilteredRandom.
        _RndColor = new FilteredRandom<Color>(GetColors(), 3);
        StartCoroutine(Perform());
    }

    public void NextColor()
    {
        Graphic.color = _RndColor.GetNextRandom();
    }

    public IEnumerator Perform()
    {
        float timeTillNextSpawn = 0, elapsedTime = 0;

        while (elapsedTime <= Duration)
        {
            if (timeTillNextSpawn <= 0)
            {
                float spawnDuration = DurationOfSpawns.Evaluate(elapsedTime);
                StartCoroutine(SpawnRing(_RndColor.GetNextRandom(), spawnDuration));
                timeTillNextSpawn = TimeBetweenSpawns.Evaluate(elapsedTime);
            }

            yield return new WaitForEndOfFrame();
            // Example: with TimeBetweenSpawns at 0.5 and 60 frames per second, a new ring starts
            // about every 30 frames; if the curve falls over elapsed time, the pulses come faster.
            timeTillNextSpawn -= Time.deltaTime;

            elapsedTime += Time.deltaTime;
        }

        Destroy(gameObject);
    }

    private IEnumerator SpawnRing(Color color, float duration)
    {
        Graphic.color = new Color(color.r, color.g, color.b, 0);
        Graphic.transform.localScale = StartScale;
        Graphic.DOFade(1, duration).SetEase(FadeEase);

        Graphic.transform.localScale = StartScale;
        Graphic.transform.DOScale(1, duration).SetEase(ScaleEase);

        yield return new WaitForSeconds(duration);
    }

    private List<Color> GetColors()
    {
        GameStatsData data = Singleton<GameInfo>.Instance.GameStatsData;
        return new List<Color>()
        {
            data.Blue,
            data.Pink,
            data.Orange,
            data.Yellow,
            data.Green
        };
    }
}
