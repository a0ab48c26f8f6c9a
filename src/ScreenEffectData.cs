/*
 * Bundles a sound, a camera shake and optional background and foreground flashes into one screen
 * hit. Play fires all of them at once, and PlayDelay waits before calling Play.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Screen Effect data" , menuName = "Effects/Screen Effect") ]
public class ScreenEffectData : ScriptableObject
{
    [Header("Screen Shake")]
    public float ScreenShakeStrength = 1;
    public float ScreenShakeDuration = 0.5f;
    public Ease ScreenShakeEase = Ease.Linear;
    public bool ScreenShakeFadeOut = true;
    public int ScreenShakeVibro = 10;
    public float ScreenShakeRandomness = 90f;

    [Header("Background Flash")]
    public int BackgroundFlashLoops;
    public float BackgroundFlashDuration;
    public Color BackgroundFlashColor;

    [Header("Foreground Flash")]
    public int ForegroundFlashLoops;
    public float ForegroundFlashDuration;
    public Color ForegroundFlashColor;
    
    [Header("Sounds")]
    public SoundEffectData Sfx;

    public void Play()
    {

        // The sound and the shake always fire; no loop count or flag gates them.
        AudioHelper.PlaySfx(Sfx, false, 1,1, false);
        CameraShake.Play(ScreenShakeDuration, ScreenShakeStrength, ScreenShakeFadeOut, ScreenShakeEase, ScreenShakeVibro, ScreenShakeRandomness);

        // A loop count of zero or less skips that flash, so an asset can shake without flashing.
        if(BackgroundFlashLoops > 0)
            EffectsController.PlayScreenFlash(FlashType.Background, BackgroundFlashColor, BackgroundFlashDuration, BackgroundFlashLoops);
    
        if(ForegroundFlashLoops > 0)
            EffectsController.PlayScreenFlash(FlashType.Foreground, ForegroundFlashColor, ForegroundFlashDuration, ForegroundFlashLoops);
    }

    /// <summary>
    /// Calling this iterator does nothing until a MonoBehaviour runs it with StartCoroutine;
    /// WaitForSeconds uses scaled time, so a time scale of 0 stalls it.
    /// </summary>
    public IEnumerator PlayDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        Play();
    }
}
