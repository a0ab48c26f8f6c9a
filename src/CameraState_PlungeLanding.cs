/*
 * While this state is active, each update points the camera at the stand position of the plunge
 * landing tile, and does nothing while no such tile is set.
 */
using UnityEngine;

public class CameraState_PlungeLanding : CameraState
{
    public float ZoomAmount = 20.0f;

    public float CameraMoveTime = 0.5f;

    public override void StateUpdate()
    {
        FocusOnLandingTile();
    }

    private void FocusOnLandingTile()
    {
        if (Singleton<MasterGameStateController>.Instance.PlungelandingTile == null)
            return;
        
        TrackPosition(Singleton<MasterGameStateController>.Instance.PlungelandingTile.StandPosition);
    }
}
