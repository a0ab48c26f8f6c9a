using System.Collections;
using UnityEngine;

/// <summary>
/// The camera state that is active when a boss sequence is happening
/// </summary>
[RequireComponent(typeof(Animation))]
public class CameraState_Animation : CameraState
{
    private Animation _Animation;
    public BlockBossController Boss;
    public Vector3 FocusPos;
    public Transform FocusTransform;

    public override void Awake()
    {
        _Animation = GetComponent<Animation>();
        base.Awake();
    }

    public IEnumerator PlayAnimatedCameraSequence(AnimationClip animationClip, Vector3 focusPosition, Transform focusTransform)
    {
        FocusPos = focusPosition;
        FocusTransform = focusTransform;
        _Animation.clip = animationClip;
        _Animation.Play();
        yield return new WaitForSeconds(animationClip.length);
        Camera.transform.localPosition = Vector3.zero; // So huge... our animation component ends offset [[sigh]]
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
    }

    /// <summary>
    /// If there is trasnform provided, continously update the FocusPosition, which tells the camerapos where to focus.
    /// </summary>
    public override void StateUpdate()
    {
        if (FocusTransform != null)
        {
            FocusPos = FocusTransform.position;
        }

        TrackPosition(FocusPos);
    }

    /// <summary>
    /// Overrides the bounds to encompase the player, boss, and the floor.
    /// </summary>
    /// <param name="floor"></param>
    /// <returns></returns>
    protected override Bounds GetBounds(FloorInfo floor)
    {
        Bounds retBounds = new Bounds(floor.transform.position, Vector3.one);
        retBounds.Encapsulate(Boss.Bounds);
        retBounds.Encapsulate(GameInfo.Player.CameraFocusPosition);
        return retBounds;
    }
}
