/*
 * Drives a boss health bar. Init binds it to a Health component; after that, every value change
 * retweens the slider and the number, and every decrease shakes the bar and briefly flashes a
 * blood splatter. The slider is mapped so it never drops below MinSliderValue, keeping a sliver
 * visible at zero health.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBarModule : MonoBehaviour
{
    public Slider HealthSlider;
    public Text HealthNumberText;

    public Health HealthCtrl;

    public float MinSliderValue = 0.25f;
    public float SlideStepDuration = 0.1f;


    [Header("Damage Shake vales")]
    public RectTransform ShakeRectTransform;
    private Vector3 _basePosition;

    public float ShakeDuration = 0.1f;
    public float ShakeStr = 1;
    public int ShakeVibro = 10;
    public float ShakeRandom = 90;

    [Header("blood splaters")]
    public GameObject BloodSplaterGameObject;
    public float SplatterDelay = 0.1f;
    public float ShowBlinkDuration = 0.1f;

    [Header("Portrait")] 
    public Image PortraitImage;
    public Sprite[] PortraitSprites;
    
    public void Init(Health healthCtrl)
    {
        BloodSplaterGameObject.SetActive(false);
        // Captured before any shake runs, so each shake can snap back here instead of drifting
        // from a mid-shake position.
        _basePosition = ShakeRectTransform.localPosition;
        HealthCtrl = healthCtrl;

        SetHealth(HealthCtrl.HealthPoints.value);
        HealthCtrl.HealthPoints.OnValueChanged += HealthValueChanged;
        healthCtrl.HealthPoints.OnValueDecrease += HealthDamaged;
        
        // Init always starts on the first portrait; later calls must pass an index inside
        // PortraitSprites.
        SetPortrait(0);
    }

    public void SetPortrait(int index)
    {
        PortraitImage.sprite = PortraitSprites[index];
    }

    private void HealthValueChanged(MinMaxInt args)
    {
        SetHealth(args.value);
    }

    private void HealthDamaged(MinMaxInt args)
    {
        //shake the health bar
        ShakeRectTransform.DOShakePosition(ShakeDuration, ShakeStr, ShakeVibro, ShakeRandom).OnComplete(() => { ShakeRectTransform.localPosition = _basePosition; });

        StartCoroutine(BloodSplaterBlink());
    }

    private IEnumerator BloodSplaterBlink()
    {
        yield return new WaitForSeconds(SplatterDelay);
        BloodSplaterGameObject.SetActive(true);
        
        yield return new WaitForSeconds(ShowBlinkDuration);
        BloodSplaterGameObject.SetActive(false);
    }

    private void SetHealth(int value)
    {
        HealthNumberText.text = value.ToString();
        HealthSlider.DOValue(GetTargetSliderValue(value), SlideStepDuration);
    }

    private float GetTargetSliderValue(int hpValue)
    {
        var healthRange = HealthCtrl.HealthPoints.max;
        var inputValue = (float) hpValue / healthRange;
        // Example with a maximum of 20: 10 HP gives a ratio of 0.5 and a slider value of 0.625, 0
        // HP gives 0.25, and full health gives 1. Lerp clamps the ratio to 0..1.
        return Mathf.Lerp(MinSliderValue, 1, inputValue);
    }
}
