/*
 * Drives the player's health bar and armor display. Init binds them to a Health component, shows
 * the current values, and subscribes so that changes update the slider, the number and the armor
 * module. A health loss triggers the take-hit animation, shakes the bar and flashes a blood
 * splatter; an armor loss triggers the same animation but shakes only the armor display. The
 * slider keeps at least MinSliderValue filled, even at zero health.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHeathBarModule : MonoBehaviour
{
    public Slider HealthSlider;
    public Text HealthNumberText;
    public Animator Animator;

    public float MinSliderValue = 0.25f;
    public float SlideStepDuration = 0.1f;

    [Header("Damage Shake vales")]
    public RectTransform ShakeRectTransform;
    private Vector3 _basePosition;
    private string TakeHitAnimationTrigger = "TakeHit";
    
    public float ShakeDuration = 0.1f;
    public float ShakeStr = 1;
    public int ShakeVibro = 10;
    public float ShakeRandom = 90;

    [Header("blood splaters")]
    public GameObject BloodSplaterGameObject;
    public float SplatterDelay = 0.1f;
    public float ShowBlinkDuration = 0.1f;

    public Health HealthCtrl;
    public ArmorPointsModule ArmorPoints;
    
    public void Init(Health healthCtrl)
    {
        BloodSplaterGameObject.SetActive(false);
        // Saved before any shake, so each shake's completion snaps the bar back to this resting
        // position.
        _basePosition = ShakeRectTransform.localPosition;
        HealthCtrl = healthCtrl;

        SetHealth(HealthCtrl.HealthPoints.value);
        SetArmor(HealthCtrl.ArmorPoints.value);
        
        HealthCtrl.HealthPoints.OnValueChanged += HealthValueChanged;
        healthCtrl.HealthPoints.OnValueDecrease += HealthDamaged;
        HealthCtrl.ArmorPoints.OnValueChanged += ArmorValueChanged;
        HealthCtrl.ArmorPoints.OnValueDecrease += ArmorDamaged;
    }

    private void HealthValueChanged(MinMaxInt args)
    {
        // Reads the value from HealthCtrl rather than from the event arguments.
        SetHealth(HealthCtrl.HealthPoints.value);
    }

    private void ArmorValueChanged(MinMaxInt args)
    {
        SetArmor(HealthCtrl.ArmorPoints.value);
    }

    private void ArmorDamaged(MinMaxInt args)
    {
        Animator.SetTrigger(TakeHitAnimationTrigger);
        ArmorPoints.Shake();
    }

    private void HealthDamaged(MinMaxInt args)
    {
        Animator.SetTrigger(TakeHitAnimationTrigger);
        
        //shake the health bar
        ShakeRectTransform.DOShakePosition(ShakeDuration, ShakeStr, ShakeVibro, ShakeRandom).OnComplete(() => { ShakeRectTransform.localPosition = _basePosition; });

        // Coroutines cannot start on an inactive object, so the splatter is skipped while the bar
        // is hidden.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(BloodSplaterBlink());
        }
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

    private void SetArmor(int value)
    {
        ArmorPoints.SetArmorValue(value);
    }
    
    private float GetTargetSliderValue(int hpValue)
    {
        var healthRange = HealthCtrl.HealthPoints.max;
        var inputValue = (float) hpValue / healthRange;
        // With a maximum of 8, 4 HP maps to a ratio of 0.5 and a slider value of 0.625; 0 HP stays
        // at 0.25.
        return Mathf.Lerp(MinSliderValue, 1, inputValue);
    }
}
