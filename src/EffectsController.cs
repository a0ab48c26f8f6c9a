/*
 * Full-screen effects: a fade to a colour and back, and short flashes behind or in front of the
 * game. Each effect tweens the alpha of its own canvas group, whose image takes the colour; a new
 * effect on a group kills the one running there, and Reset stops them all and clears the screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EffectsController : Singleton<EffectsController>
{
    public CanvasGroup Fade;
    public Image FadeImage;
    public CanvasGroup BackgroundFlash;
    public Image BackgroundFlashImage;
    public CanvasGroup ForegroundFlash;
    public Image ForegroundFlashImage;

    private Tween _FadeTween;
    private Tween _BackgroundFlashTween;
    private Tween _ForegroundFlashTween;

    public static void StartFade(Color color, float duration)
    {
        Instance._FadeTween?.Kill();
        Instance.FadeImage.color = color;
        Instance._FadeTween = Instance.Fade.DOFade(1, duration);
    }

    public static void StartFadeFromBlack(float duration)
    {
        Instance._FadeTween?.Kill();
        Instance.FadeImage.color = Color.black;
        Instance.Fade.alpha = 1;
        Instance._FadeTween = Instance.Fade.DOFade(0, duration);
    }

    public static void PlayScreenFlash(FlashType type, Color color, float duration, int loops = 1)
    {
        if (type == FlashType.Background)
            Instance._BackgroundFlashTween = Instance.Flash(Instance._BackgroundFlashTween, Instance.BackgroundFlash, Instance.BackgroundFlashImage, color, duration, loops);
        else
            Instance._ForegroundFlashTween = Instance.Flash(Instance._ForegroundFlashTween, Instance.ForegroundFlash, Instance.ForegroundFlashImage, color, duration, loops);
    }

    public static void Reset()
    {
        Instance._FadeTween?.Kill();
        Instance._BackgroundFlashTween?.Kill();
        Instance._ForegroundFlashTween?.Kill();
        Instance.Fade.alpha = 0;
        Instance.BackgroundFlash.alpha = 0;
        Instance.ForegroundFlash.alpha = 0;
    }

    private Tween Flash(Tween running, CanvasGroup flash, Image image, Color color, float duration, int loops)
    {
        running?.Kill();
        image.color = color;
        flash.alpha = 1;
        return flash.DOFade(0, duration).SetLoops(loops);
    }
}
