/*
 * Two camera states. CameraState_Focus keeps focus transforms added and removed through the
 * controller, aims at the last one plus TrackingOffset, and clears them on exit.
 * CameraState_Inspect pans and pinch-zooms by two-finger gesture or right stick within the floor
 * Bounds, and returns to Playing on a swipe or an idle stick.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Another level of camera logic above the playing state.
/// Overrides the player tracking to give the ability to pan the camera.
/// </summary>
public class CameraState_Focus : CameraState_Playing
{
    public List<Transform> FocusTargets = new List<Transform>();
    public Vector3 TrackingOffset;

    public void AddFocus(Transform focus, Vector3 offset)
    {
        FocusTargets.AddIfUnique(focus);
        // Each call overwrites the offset, so it applies to whichever target is last.
        TrackingOffset = offset;
    }

    public void RemoveFocus(Transform focus)
    {
        FocusTargets.SafeRemove(focus);
    }

    public bool ShouldStillFocus()
    {
        return FocusTargets.Any();
    }

    public override Vector3? GetFocusPosition()
    {
        // Null when no targets remain, which is also when StopFocusing restores the queued state.
        if(!ShouldStillFocus())
        {
            return null;
        }

        return FocusTargets.Last().position + TrackingOffset;
    }

    public override void StateUpdate()
    {
        UpdateTracking();
        UpdateZoom();
    }

    public override void OnStateExit()
    {
        FocusTargets.Clear();
        base.OnStateExit();
    }
}

/// <summary>
/// The camera state during inspection.
/// </summary>
public class CameraState_Inspect : CameraState
{
    //How quickly the camera moves
    public float PanSpeed = 5;

    //The amounts of padding on the edges of the screen
    public float HorizontalPanPadding = 10;
    public float VerticalPanPadding = 20;

    public float PanZoomScaleRatio = 0.5f;

    //Bounds to find where the camera is able to pan to
    [Header("Floor Bounds")]
    public float LeftBounds;
    public float RightBounds;
    public float TopBounds;
    public float BottomBounds;
    public bool ReversePan;

    private void Start ()
    {
        Singleton<FloorController>.Instance.OnNewFloorReached += Instance_OnNewFloorReached;
        Singleton<SwipeInput>.Instance.OnTwoFingerEventGesture += OnTwoFingerEventGesture;
        Singleton<SwipeInput>.Instance.OnSwipeInput += OnSwipeInput;
    }

    private void Instance_OnNewFloorReached(FloorInfo floor)
    {
        UpdateFloorBounds();
    }

    public override void OnStateEnter()
    {
        UpdateFloorBounds();
        // Seeds the zoom target with the current size so entering does not make the view jump.
        Zoom.value = Camera.orthographicSize;
        base.OnStateEnter();
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
    }

    private void OnSwipeInput(SwipeDirection direction)
    {
        // The input subscriptions from Start stay live in every state, so gestures are ignored
        // unless this state is active.
        if (!Active) return;
        

        if (direction != SwipeDirection.NoSwipe)
        {
            CameraStateController.Instance.SetState(CameraStateType.Playing);
        }
    }

    private void OnTwoFingerEventGesture(Vector3 centerDelta, float distanceDelta)
    {
        if (!Active)
            return;
    
        if (ReversePan)
        {
            centerDelta *= -1.0f;
        }

        // Pan speed grows with zoom: PanSpeed 5, zoom percentage 0.5 and ratio 0.5 give 5 × 1.5 ×
        // 0.5 = 3.75 per unit of delta.
        TranslateCamera(centerDelta * PanSpeed * ((1 + GetZoomPercent()) * PanZoomScaleRatio));
        // The pinch distance change is added to the current size to form the new zoom target.
        float zoomDelta = Camera.orthographicSize;
        zoomDelta += distanceDelta;
        ChangeZoom(zoomDelta);
    }

    public override void StateUpdate()
    {
        Vector3 stickVector = Singleton<InputController>.Instance.GetRightStickVector(0);

        // An idle stick returns control to the Playing state.
        if (stickVector == Vector3.zero)
        {
            CameraStateController.Instance.SetState(CameraStateType.Playing);
        }
        else
        {
            TranslateCamera(stickVector * PanSpeed * ((1 + GetZoomPercent()) * PanZoomScaleRatio));
        }

        DrawBounds();
        base.StateUpdate();
    }

    private void TranslateCamera(Vector3 amount)
    {
        // Clamps to the Bounds rectangle: centre x 0 with extent 10 limits x to -10..10;
        // MoveCamera then sets z to DefaultZ.
        Vector3 newPos = Camera.transform.position + amount;
        float right = Bounds.center.x + Bounds.extents.x;
        float left = Bounds.center.x - Bounds.extents.x;
        float top = Bounds.center.y + Bounds.extents.y;
        float bottom = Bounds.center.y - Bounds.extents.y;

        newPos.x = Mathf.Min(newPos.x, right);
        newPos.x = Mathf.Max(newPos.x, left);
        newPos.y = Mathf.Max(newPos.y, bottom);
        newPos.y = Mathf.Min(newPos.y, top);

        MoveCamera(newPos);
    }
}
