public class CameraState_Falling : CameraState
{
    // Update: There is no longer a falling state
    // It is left in here to avoid having to edit all prefabs
}
