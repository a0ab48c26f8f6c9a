/*
 * On entering the state, this moves the camera controller's transform to a fixed start-menu
 * position and applies a fixed zoom.
 */
using UnityEngine;

public class CameraState_StartMenu : CameraState
{
    public float ZoomAmount = 15.0f;
    public Vector3 StartMenuCameraPos;

    public override void OnStateEnter()
    {
        CameraStateController.Instance.transform.position = StartMenuCameraPos;
        ChangeZoom(ZoomAmount);
        base.OnStateEnter();
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
    }

    public override void StateUpdate()
    {
        base.StateUpdate();
    }
}
