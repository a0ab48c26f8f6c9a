using UnityEngine;

/// <summary>
/// The active camera state when the player is on the character selection screen
/// </summary>
public class CameraState_CharacterSelection : CameraState
{
    public Transform CameraAnchor;

    public override void StateUpdate()
    {
        TrackPosition(CameraAnchor.position);
        base.StateUpdate();
    }
}
