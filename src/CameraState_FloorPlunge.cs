/// <summary>
/// Sets zoom to ZoomAmount on entry, then follows the player's focus position and eases zoom.
/// </summary>
public class CameraState_FloorPlunge : CameraState
{
    public float ZoomAmount = 20;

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
