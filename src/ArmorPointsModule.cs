/*
 * Shows the player's armour as a row of shield modules and a portrait, and shakes them on hit.
 * ArmorPointsModule drives one ArmorPointModule per point through its Enabled animator flag, and
 * reads the shake tuning from PlayingUiController.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArmorPointModule : Module
{
    public Image                        WholeShieldGraphic;
    public Image[]                      ShieldBreakFragments;
    public Animator                     Animator;

    public void SetEnabled(bool val)
    {
        Animator.SetBool("Enabled", val);
    }
}

public class ArmorPointsModule : Module
{
    public ArmorPointModule[]  ArmorModules;
    public Transform[]         ArmorGraphics;
    public Animator            ArmorPortraitAnimator;

    protected override void OnActivated()
    {
        base.OnActivated();

        // Syncs to the player's current armour whenever the module is shown, so the display starts
        // right.
        SetArmorValue(GameInfo.Player.HealthCtrl.ArmorPoints.value);
    }

    public void SetArmorValue(int value)
    {
        // The portrait stays on while at least one point remains.
        ArmorPortraitAnimator.SetBool("Enabled", value != 0);

        for(int i = 0; i < ArmorModules.Length; ++i)
        {
            // Lights the first value modules: with four modules and value 2, indices 0 and 1 are
            // enabled and 2 and 3 are disabled.
            ArmorModules[i].SetEnabled( i < value);
        }
    }
    public void Shake()
    {
        ArmorPortraitAnimator.SetTrigger("Shake");

        // The tuning comes from the PlayingUiController singleton on every call, so changes made
        // there take effect on the next shake.
        PlayingUiController settings = Singleton<PlayingUiController>.Instance;
        float               duration = settings.ArmorShakeDuration;
        float               strength = settings.ArmorShakeStrength;
        int                 vibro    = settings.ArmorShakeVibro;
        float               random   = settings.ArmorShakeRandom;
        Ease                easeFunc = settings.ArmorShakeEase;
        foreach(Transform t in ArmorGraphics)
        {
            t.transform.DOShakePosition(duration, strength, vibro, random).SetEase(easeFunc);
        }
    }
}
