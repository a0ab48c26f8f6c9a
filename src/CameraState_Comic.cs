using UnityEngine;

/// <summary>
/// The active camera state during a comic panel.
/// </summary>
public class CameraState_Comic : CameraState
{
    public float ZoomAmount;

    public override void OnStateEnter()
    {
        ChangeZoom(ZoomAmount); 
    }

    public override void StateUpdate()
    {
        TrackPosition(GameInfo.Player.CameraFocusPosition);
        base.StateUpdate();
    }

}
