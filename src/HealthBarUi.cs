/*
 * Drives a floating health bar. Initialize subscribes to a Health's value changes, and each change
 * sets a clamped fill target that Update eases toward every frame. The bar fades in while health
 * is below full and fades out when it is full, with only one fade tween at a time on the
 * CanvasGroup. It also offers a coroutine that blinks the fill image and a static helper that
 * attaches a blink effect to any GameObject.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class contains methods that help drive the Health Bar UI
/// </summary>
public class HealthBarUi : MonoBehaviour
{
    public Image HealthFillImage;
    public Image HealthBorder;
    public Text HealthLabel;
    public float TargetFillAmount;
    public float FillSpeed;

    private Tween _fadeTween;
    public LayoutChild layoutChild;
    private CanvasGroup m_CanvasGroup => GetComponent<CanvasGroup>();


    #region External Interaction

    public void Initialize(Health healthCtrl, bool hidden = true)
    {
        // The fill target is set from the current percentage before subscribing, so the bar starts
        // out correct without waiting for a change.
        SetFillPercent(healthCtrl.HealthPoints.percentage, 5);
        healthCtrl.HealthPoints.OnValueChanged += UpdateHealthUI;
        if (hidden)
        {
            HideHealthBar(0);
        }
        else
        {
            ShowHealthBar(0.1f);
        }
    }

    private void UpdateHealthUI(MinMaxInt health)
    {
        if (HealthLabel != null)
        {
            HealthLabel.text = $"{health.value}/{health.max}";
        }

        SetFillPercent(health.percentage, 5);

        if (health.percentage < 1)
        {
            ShowHealthBar(0.2f);
        }
        else
        {
            HideHealthBar(0.2f);
        }
    }

    public void SetFillPercent(float percent, float speed)
    {
        // Clamps to 0..1: 1.3 becomes 1 and -0.2 becomes 0.
        TargetFillAmount = Mathf.Min(Mathf.Max(0, percent), 1);
        FillSpeed = speed;
    }

    public void ShowHealthBar(float duration)
    {
        StartFadeEffect(1, duration);
        if (layoutChild != null)
        {
            layoutChild.Active = true;
        }
    }

    public void HideHealthBar(float duration)
    {
        if (duration > 0)
        {
            StartFadeEffect(0, duration);
        } else {
            m_CanvasGroup.alpha = 0;
        }

        if (layoutChild != null)
        {
            layoutChild.Active = false;
        }
    }

    private void StartFadeEffect(float endValue, float duration)
    {
        // Killing an unfinished fade stops a fade-in and a fade-out from fighting over the alpha.
        if (_fadeTween != null && !_fadeTween.IsComplete())
        {
            _fadeTween.Kill();
        }

        if (m_CanvasGroup != null)
        {
            if (duration == 0)
            {
                m_CanvasGroup.alpha = endValue;
            }
            else
            {
                _fadeTween = m_CanvasGroup.DOFade(endValue, duration);
            }
        }
    }

    public void StartBlinking(float duration, float rate)
    {
        // The blink count is rate divided by duration, rounded up. A duration of 2 and a rate of 3
        // give 2 blinks, with each toggle lasting 0.5 seconds.
        StartCoroutine(BlinkEffect(duration, Mathf.CeilToInt(rate / duration)));
    }

    #endregion

    #region UI Behaviour

    /// <summary>
    /// Each frame closes a fraction of the remaining gap equal to deltaTime times FillSpeed. At
    /// speed 5 and 60 frames per second, about 8% of the gap closes per frame, so the motion slows
    /// as the target nears.
    /// </summary>
    private void Update()
    {
        // Don't update anything if we are at the target amount.
        if (TargetFillAmount == HealthFillImage.fillAmount) return;

        // Interpolate the amounts for both up and down, if this is getting too complicated we may want to consider a library that does this for us.
        HealthFillImage.fillAmount = Mathf.Lerp(HealthFillImage.fillAmount, TargetFillAmount, Time.deltaTime * FillSpeed);
    }

    public static BlinkingSpriteEffect StartBlinkEffect(GameObject go, int numberOfBlinks, float duration)
    {
        BlinkingSpriteEffect effect = go.AddComponent<BlinkingSpriteEffect>();
        effect.NumberOfBlinks = numberOfBlinks;
        effect.Duration = duration;
        return effect;
    }

    private IEnumerator BlinkEffect(float duration, int numberOfBlinks)
    {
        float blinkToggleDuration = (duration / numberOfBlinks) / 2;

        // The do-while always performs at least one off-on blink, even when the count is zero.
        do
        {
            HealthFillImage.enabled = false;
            yield return new WaitForSeconds(blinkToggleDuration);
            HealthFillImage.enabled = true;
            yield return new WaitForSeconds(blinkToggleDuration);
        } while (--numberOfBlinks > 0);
    }

    #endregion
}
