/*
 * Drives the end-game camera sequence: entering sets the zoom target and plays Clip through the
 * Animation component from a coroutine, each update follows the player's focus position and eases
 * zoom, and exiting stops the coroutine and zeroes the camera's local position.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A camera state to run the bosses final animation and zoom.
/// </summary>
public class CameraState_EndGamePlunge : CameraState
{
    private Animation _Animation;
    public AnimationClip Clip;
    private Coroutine _SequenceRoutine;

    public float ZoomAmount;

    public override void Awake()
    {
        _Animation = GetComponent<Animation>();
        base.Awake();
    }

    public override void OnStateEnter()
    {
        ChangeZoom(ZoomAmount);
        // The handle is kept so OnStateExit can stop the clip wait early.
        _SequenceRoutine = StartCoroutine(PlayAnimatedCameraSequence());
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
        if (_SequenceRoutine != null)
        {
            StopCoroutine(_SequenceRoutine);
            _SequenceRoutine = null;
        }
        Camera.transform.localPosition = Vector3.zero;
    }

    public IEnumerator PlayAnimatedCameraSequence()
    {
        _Animation.clip = Clip;
        _Animation.Play();
        yield return new WaitForSeconds(Clip.length);
    }

    public override void StateUpdate()
    {
        TrackPosition(GameInfo.Player.CameraFocusPosition);
        base.StateUpdate();
    }
}
