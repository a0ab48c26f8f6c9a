/*
 * Turns raw touch and mouse input into two events: a directional swipe, and a two-finger gesture
 * that carries how far the center moved and a pinch amount. Update reads touches, the scroll wheel
 * and the mouse buttons each frame. A single finger or a left-button release becomes a swipe
 * through the RegisterSwipe overloads. Two fingers, the wheel and a right-button drag become
 * gesture events. A cooldown timer is set after each swipe and counted down in Update. A small
 * state machine tracks how many fingers are down, apart from the gesture code.
 */
#region

using System.Collections.Generic;
using System.Linq;
using MonsterLove.StateMachine;
using UnityEngine;

#endregion

/// <summary>
/// Each value is a single bit, so RegisterSwipe can combine a horizontal and a vertical flag with
/// |= when a swipe is diagonal.
/// </summary>
public enum SwipeDirection
{
    None = 0,
    Right = 1,
    Left = 2,
    Up = 4,
    Down = 8,
    NoSwipe = None,
    RightUp = Right | Up,
    RightDown = Right | Down,
    LeftUp = Left | Up,
    LeftDown = Left | Down
}

public class SwipeInput : Singleton<SwipeInput>
{
    /// <summary>
    /// An axis counts toward a swipe only when the absolute delta on it, in screen pixels, is
    /// strictly greater than this value.
    /// </summary>
    public float swipeResistanceX = 10;
    public float swipeResistanceY = 10;
    public Vector3 touchPosition;

    /// <summary>
    /// Seconds left before another touch swipe is accepted. It is reset to InputCooldownTime after
    /// each swipe and counted down in Update, where it settles just below zero.
    /// </summary>
    private float _InputCooldown;

    public List<Touch> Touches;

    /// <summary>
    /// Start initializes this against the component, so the noTouch_, singleTouch_ and doubleTouch_
    /// methods below run as the callbacks of their states.
    /// </summary>
    public StateMachine<TouchStates> _StateCtrl;

    #region Inspector Variables

    [Header("Swipe Thresholds")] 
    public float ComfortZone;

    #endregion

    #region Class Variables

    

    /// <summary>
    /// Finger swipes and left-mouse swipes both use _firstTouchStartPosition as their start point.
    /// </summary>
    private Vector2
        _firstTouchStartPosition,
        _TouchStartPosition_2;

    private float _SwipeStartTime;

    #endregion

    #region Unity Events

    private void Start()
    {
        _StateCtrl = StateMachine<TouchStates>.Initialize(this);
        _StateCtrl.ChangeState(TouchStates.noTouch);
    }

    #endregion

    #region State Callbacks

    /// <summary>
    /// Switches to singleTouch only on the Began phase of the first touch, so a finger that is
    /// already held when this state starts does not switch it.
    /// </summary>
    private void noTouch_Update()
    {
        if (Input.touchCount <= 0) return;
        if (Input.GetTouch(0).phase == TouchPhase.Began)
            _StateCtrl.ChangeState(TouchStates.singleTouch);
    }

    private void singleTouch_Enter()
    {
    }

    /// <summary>
    /// Moves to doubleTouch when a second finger begins, and back to noTouch once no fingers
    /// remain.
    /// </summary>
    private void singleTouch_Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.touchCount > 1)
                if (Input.GetTouch(1).phase == TouchPhase.Began)
                    _StateCtrl.ChangeState(TouchStates.doubleTouch);
        }
        else
        {
            _StateCtrl.ChangeState(TouchStates.noTouch);
        }
    }

    private void singleTouch_Exit()
    {
    }

    private void doubleTouch_Enter()
    {
    }

    /// <summary>
    /// Falls back to singleTouch when the second touch ends, and to noTouch when every finger has
    /// lifted.
    /// </summary>
    private void doubleTouch_Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.touchCount < 2 || Input.GetTouch(1).phase == TouchPhase.Ended)
                _StateCtrl.ChangeState(TouchStates.singleTouch);
        }
        else
        {
            _StateCtrl.ChangeState(TouchStates.noTouch);
        }
    }

    #endregion

    public event OnSwipeInputEventHandler OnSwipeInput;

    public event OnTwoFingerGestureEventHandler OnTwoFingerEventGesture;

    /// <summary>
    /// The touch path ignores a swipe while the cooldown runs, or when the total movement is under
    /// _SwipeDistanceMin (50 pixels), so a tap does not count as a swipe.
    /// </summary>
    private void RegisterSwipe(Touch touch, Vector2 starting)
    {
        if (_InputCooldown > 0) return;
        var swipeDeltaPosition = touch.position - starting;

        if (swipeDeltaPosition.magnitude < _SwipeDistanceMin) return;

        RegisterSwipe(swipeDeltaPosition);
    }

    public SwipeDirection Direction { get; set; }

    public SwipeDirection HeldDirection { get; set; }

    public delegate void OnSwipeInputEventHandler(SwipeDirection direction);

    public delegate void OnTwoFingerGestureEventHandler(Vector3 centerDelta, float distanceDelta);

    /// <summary>
    /// Each axis is tested on its own against its resistance. Example: a delta of (80, 10) passes
    /// the x test (80 &gt; 10) but not the y test (10 is not greater than 10), so only a horizontal
    /// flag is set. A delta that passes neither test still raises the event with None, and every
    /// call restarts the cooldown.
    /// </summary>
    private void RegisterSwipe(Vector2 swipeDelta)
    {
        var direction = SwipeDirection.None;

        if (Mathf.Abs(swipeDelta.x) > swipeResistanceX)
            direction |= swipeDelta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;

        if (Mathf.Abs(swipeDelta.y) > swipeResistanceY)
            direction |= swipeDelta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;

        if (OnSwipeInput != null)
            OnSwipeInput.Invoke(direction);

        _InputCooldown = InputCooldownTime;
    }

    private float _SwipeDistanceMin = 50;

    public bool DrawDebugLines = true;
    public float InputCooldownTime = .2f;

    private void Update()
    {
        if (_InputCooldown >= 0) _InputCooldown -= Time.deltaTime;
        Touches = Input.touches.ToList();

        if (Input.touchCount > 0)
        {
            var firstTouch = Input.GetTouch(0);
            if (Input.touchCount == 1)
                switch (firstTouch.phase)
                {
                    // Began and Stationary both reset the start point, so a swipe is measured from
                    // the last place the finger rested, not from where it first touched.
                    case TouchPhase.Began:
                    case TouchPhase.Stationary:
                        _firstTouchStartPosition = firstTouch.position;
                        _SwipeStartTime = Time.time;
                        break;
                    // The swipe is judged only when the finger lifts, from the whole movement
                    // since the start point.
                    case TouchPhase.Ended:
                        RegisterSwipe(firstTouch, _firstTouchStartPosition);
                        break;
                }
            else if (Input.touchCount == 2)
            {
                var secondTouch = Input.GetTouch(1);

                // Subtracting this frame's deltaPosition gives each finger's position in the
                // previous frame.
                var position1 = firstTouch.position - firstTouch.deltaPosition;
                var position2 = secondTouch.position - secondTouch.deltaPosition;

                // A Lerp at 0.5 averages the two finger deltas, which gives how far the midpoint
                // between the fingers moved.
                var deltaCenter = Vector2.Lerp(firstTouch.deltaPosition, secondTouch.deltaPosition, 0.5f);

                var previousDeltaDistance = (position1 - position2).magnitude;
                var currentDeltaDistance = (firstTouch.position - secondTouch.position).magnitude;
                // Previous separation minus current separation, so fingers moving together give a
                // positive value. Example: fingers 200 pixels apart last frame and 180 now give
                // 20.
                var deltaDistance = previousDeltaDistance - currentDeltaDistance;

                if (OnTwoFingerEventGesture != null)
                    OnTwoFingerEventGesture.Invoke(deltaCenter, deltaDistance);
            }
        }


        // The mouse position is tracked every frame, even with no button down, so a right-button
        // drag starts from a one-frame delta.
        var newMousePosition = Input.mousePosition;
        var mouseDelta = newMousePosition - LastMousePosition;
        LastMousePosition = newMousePosition;

        var d = Input.GetAxis(@"Mouse ScrollWheel");
        if (OnTwoFingerEventGesture != null)
        {
            // The wheel imitates a pinch with a fixed amount of 3 for each frame it moves:
            // positive for scrolling up, negative for scrolling down.
            if (d > 0f)
                OnTwoFingerEventGesture.Invoke(Vector2.zero, 3);
            else if (d < 0f)
                OnTwoFingerEventGesture.Invoke(Vector2.zero, -3);
        }


        // A left-button release goes straight to the delta overload, so the cooldown and the
        // 50-pixel minimum of the touch path do not apply to the mouse. A right-button drag pans
        // by a quarter of the mouse delta, with a pinch amount of 0.
        if (Input.GetMouseButtonDown(0)) _firstTouchStartPosition = Input.mousePosition;
        else if (Input.GetMouseButtonUp(0))
            RegisterSwipe(Input.mousePosition - (Vector3) _firstTouchStartPosition);
        else if (Input.GetMouseButton(1) && OnTwoFingerEventGesture != null)
            OnTwoFingerEventGesture.Invoke(mouseDelta / 4, 0);
    }

    private Vector3 LastMousePosition;

    public enum TouchStates
    {
        noTouch,
        singleTouch,
        doubleTouch,
    }
}
