/*
 * On entry, tweens a focus point down onto the landing tile over Duration seconds; updates track
 * it and ease zoom.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The camera state during the first plunge.
/// </summary>
public class CameraState_FirstPlunge : CameraState
{
    public Vector3 FocusPostion { get; set; }
    public float Startheight = 120;
    public float Duration = 2;

    public override void OnStateEnter()
    {
        var landingPos = Singleton<MasterGameStateController>.Instance.PlungelandingTile.StandPosition;

        // Starts from the current FocusPostion raised by Startheight: (0,0,0) starts at (0,120,0).
        DOTween.To(() => FocusPostion, x => FocusPostion = x, landingPos, Duration)
            .From(FocusPostion + Vector3.up * Startheight, true);

        base.OnStateEnter();
    }

    public override void StateUpdate()
    {
        TrackPosition(FocusPostion);
        base.StateUpdate();
    }
}
