/*
 * Changes the main camera's orthographic size in two ways that share
 * CameraStateController.Instance.OverrideZoom: a timed zoom in, hold and back out, and manual
 * stepping that follows ZoomOffset every frame until the flag is cleared.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CameraZoom
{
    const float _ZoomAmount = 0.5f;
    static float _OrginalSize;
    private static object ZoomLock = new object();
    private static object SlowDownLock = new object();

    public static float ZoomOffset = 0f;

    public static void StartZoomEffect(ZoomEffectData data)
    {
        lock (ZoomLock)
        {
            GameInfo.StartChildCoroutine(PerformZoomEffect(data));
        }
    }

    static IEnumerator PerformZoomEffect(ZoomEffectData data)
    {
        var startingZoom = Camera.main.orthographicSize;

        CameraStateController.Instance.OverrideZoom = true;
        // e.g. size 15, Amount 8 and minZoomAmount 10 give max(10, 7) = 10.
        var zoomAmount = Mathf.Max(data.minZoomAmount, startingZoom - data.Amount);
        yield return Camera.main.DOOrthoSize(zoomAmount, data.InDuration).SetEase(data.InEase).WaitForCompletion();

        // Realtime wait, so the hold length is not changed by time scale.
        yield return new WaitForSecondsRealtime(data.HoldDuration);

        yield return Camera.main.DOOrthoSize(startingZoom, data.OutDuration).SetEase(data.OutEase).WaitForCompletion();

        CameraStateController.Instance.OverrideZoom = false;
    }

    public static void StartSlowDownEffect(SlowDownEffectData data)
    {
        lock (SlowDownLock)
        {
            GameInfo.StartChildCoroutine(PerformSlowDownEffect(data));
        }
    }

    static IEnumerator PerformSlowDownEffect(SlowDownEffectData data)
    {
        float timeScale = 1f;
        var timeScaleController = Singleton<TimeScaleController>.Instance;

        yield return DOTween.To(() => timeScale, s => timeScaleController.AddTimeScale(data, timeScale = s), data.Amount, data.InDuration).SetEase(data.EaseIn).WaitForCompletion();

        yield return new WaitForSecondsRealtime(data.holdDuration);

        yield return DOTween.To(() => timeScale, s => timeScaleController.AddTimeScale(data, timeScale = s), 1f, data.OutDuration).SetEase(data.EaseOut).WaitForCompletion();

        timeScaleController.RemoveTimeScale(data);
    }

    public static void ZoomIn()
    {
        // A smaller orthographic size zooms in; the offset is recorded even while the override is
        // on, and only a ChangeZoom loop applies it.
        ZoomOffset -= _ZoomAmount;

        if (CameraStateController.Instance.OverrideZoom)
        {
            return;
        }

        GameInfo.StartChildCoroutine(ChangeZoom());
    }

    public static void ZoomOut()
    {
        ZoomOffset += _ZoomAmount;

        if (CameraStateController.Instance.OverrideZoom)
        {
            return;
        }

        GameInfo.StartChildCoroutine(ChangeZoom());
    }

    public static void ResetZoom()
    {
        CameraStateController.Instance.OverrideZoom = false;
    }

    static IEnumerator ChangeZoom()
    {
        _OrginalSize = Camera.main.orthographicSize;
        CameraStateController.Instance.OverrideZoom = true;

        while (CameraStateController.Instance.OverrideZoom)
        {
            Camera.main.orthographicSize = _OrginalSize + ZoomOffset;
            yield return new WaitForEndOfFrame();
        }

        // On exit the size returns to the value captured at loop start and the offset is cleared,
        // e.g. base 12 after two ZoomIn calls shows 11, then 12 again.
        Camera.main.orthographicSize = _OrginalSize;
        ZoomOffset = 0;
    }
}
