/*
 * Slow-down settings: in, hold and out durations, DOTween eases for the in and out phases, and an
 * amount.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Slow Down Data" , menuName = "Effects/Slow Down") ]
public class SlowDownEffectData : ScriptableObject
{
    public float InDuration;
    public float holdDuration;
    public float OutDuration;
    public Ease EaseIn;
    public Ease EaseOut;
    public float Amount;

    public void Play()
    {
        CameraZoom.StartSlowDownEffect(this);
    }
}
