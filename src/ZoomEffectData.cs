/*
 * Zoom settings read by CameraZoom.PerformZoomEffect: Amount is subtracted from the current
 * orthographic size, never below minZoomAmount.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Zoom Effect Data", menuName = "Effects/Zoom Effect" )]
public class ZoomEffectData : ScriptableObject
{
    public float Amount;
    public float InDuration;
    public float HoldDuration;
    public float OutDuration;

    public Ease InEase;
    public Ease OutEase;
    public float minZoomAmount = 10f;

    public void Play()
    {
        CameraZoom.StartZoomEffect(this);
    }
}
