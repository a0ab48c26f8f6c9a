/// <summary>
/// The camera state that is active when changing cellblocks
/// </summary>
public class CameraState_CellblockTransition : CameraState
{
    // Update: There is no longer a camera transition between cells.
    // It is left in here in case it is revived.

    public float ZoomAmount;

    public override void OnStateEnter()
    {
        ChangeZoom(ZoomAmount);
    }

    public override void StateUpdate()
    {
        if (GameInfo.Player != null)
        {
            TrackPosition(GameInfo.Player.CameraFocusPosition);

        }

        base.StateUpdate();
    }
}
