/*
 * Gathers player input from InControl devices and Unity's keyboard and mouse into static query
 * helpers, most of which resolve a device index through GetInputDevice and return false, zero or
 * Direction.None when no device sits at that index. Update runs each frame on device 0: it pushes
 * the summed stick vector into a five-sample window and stores the slide direction derived from
 * that window in a five-entry history. GetSlideInputDirection then reads the newest history entry,
 * applies repeat, reverse and timing cooldowns, and lets a freshly changed D-pad take priority
 * over the stick. Slide queries therefore depend on Update having run.
 */
using system.extensions;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using input.remapping;
using InControl;

/// <summary>
/// The controller of player input.
/// </summary>
[RequireComponent(typeof(InControlManager))]
public class InputController : Singleton<InputController>
{
	public bool GamePadDetected()
	{
		// True when InControl lists at least one device, whether or not that device has any input.
		return InputManager.Devices.Any();
	}

	public static bool GetUpRightMovement()
	{
		// Reads the UpRight binding held by InputRemapController through its GetKeyDown method;
		// the three methods below read the other diagonals the same way.
		return Singleton<InputRemapController>.Instance.UpRight.GetKeyDown();
	}
	public static bool GetUpLeftMovement()
	{
		return Singleton<InputRemapController>.Instance.UpLeft.GetKeyDown();
	}
	public static bool GetDownRightMovement()
	{
		return Singleton<InputRemapController>.Instance.DownRight.GetKeyDown();
	}
	public static bool GetDownLeftMovement()
	{
		return Singleton<InputRemapController>.Instance.DownLeft.GetKeyDown();
	}

	#region SETUP
	#endregion
	private delegate bool InputActionDelegate(int player);

    /// <summary>
    /// Threshold for the Up, Down, Left and Right queries: an axis value must go past 0.35 in
    /// magnitude, so exactly 0.35 does not count.
    /// </summary>
    public const float AnalogDeadZone = 0.35f;
	public enum InputKeyType
	{
		Confirm,
		Cancel,
		Start,
		Menu
	}
    /// <summary>
    /// Per-axis thresholds used by GetAnalogDirection; both axes must pass for a diagonal, so an
    /// averaged vector of (0.5, 0.1) maps to no direction.
    /// </summary>
    public float HorizontalDeadzone = 0.2f, VerticalDeadzone = 0.2f;
    /// <summary>
    /// Minimum length the averaged stick vector must exceed before GetSlideInput reports a
    /// direction.
    /// </summary>
    public float TileResetAmount = 0.2f;

	public MovementStyleType MovementStyle;
	public enum MovementStyleType
	{
		AnalogOnly,
		AimAndFire
	}

    /// <summary>
    /// History of slide directions from GetSlideInput, newest at index 0; GetSlideInputDirection
    /// uses its five entries to suppress repeats and reversals.
    /// </summary>
    public Direction[] _PrevDirections = new Direction[5];
	public Direction _PrevDirection;

    /// <summary>
    /// How far the stick vector must change between the oldest and newest sample for a slide to
    /// count.
    /// </summary>
    [Range(0, 1)]
    public float AnalogMinAcceleration = 0.5f;
    /// <summary>
    /// Minimum dot product between the averaged stick direction and the change vector; 0.8 allows
    /// roughly 37 degrees of disagreement.
    /// </summary>
    [Range(0, 1)]
    public float AnalogDirectionAccurancy = 0.8f;

    public delegate void OnNewAnalogInputEventHandler(Direction direction);

    public Vector3 _AverageAnalogDir;
    public Vector3 _DiffAnalogDir;

    /// <summary>
    /// Rolling window of the last five summed stick vectors, newest at index 0; its length sets how
    /// many frames GetSlideInput averages over.
    /// </summary>
    public Vector3[] _AnalogDirections = new Vector3[5];

    public float _DiffAnalogMagnitude;

    public float _AnalogDotProduct;

    [Header("Cooldowns")]
    public float DPadSlideInputCooldown = 0.1f;
	float timeBetweenInputs = 0.15f;
	/// <summary>
	/// A slide is blocked while the opposite direction is still in the history and fewer than this
	/// many seconds have passed.
	/// </summary>
	public float ReverseSlideInputCooldown = 0.2f;
    /// <summary>
    /// Any analog slide is blocked until this many seconds have passed since the previous accepted
    /// one.
    /// </summary>
    public float SideSlideInputCooldown = 0.1f;
    const float _MaxTimeSinceLastValidSlideInput = 10f; // 10 seconds
    /// <summary>
    /// The timer stops growing once it reaches 10 seconds; every cooldown here is far shorter, so
    /// the cap never changes a comparison.
    /// </summary>
    float _TimeSinceLastValidSlideInput = 0f;
    float timer;
    GameObject currentButton;
    AxisEventData currentAxis;

    private void Awake() {
        // Asks InControl to hide devices matching the Android TV remote profile, so they are left
        // out of the device list that index lookups read.
        InputManager.HideDevicesWithProfile(typeof(AndroidTVRemoteProfile));
    }

    public void Update() {
        // Update the length of the time since the last slide input was detected.
        // Used to compare new input with the last input.
        if (_TimeSinceLastValidSlideInput < _MaxTimeSinceLastValidSlideInput) {
            _TimeSinceLastValidSlideInput += Time.deltaTime;
        }
        // After Shift, slot 0 is overwritten with this frame's sample from device 0, so index 0
        // holds the newest vector.
        _AnalogDirections = _AnalogDirections.Shift();
        _AnalogDirections[0] = GetInputDirection(0);
        _PrevDirections = _PrevDirections.Shift();
        // The slide derived from the just-updated window goes into the history, which
        // GetSlideInputDirection consults instead of recomputing it.
        _PrevDirections[0] = GetSlideInput(0);
    }

    public bool AnyInput() {
        return AnyMouseInput() || AnyKeyInput() || AnyGamepadInput();
    }

    public bool AnyKeyInput() {
        return Input.anyKey;
    }

    public bool AnyMouseInput() {
        // Counts only on frames where either mouse axis moved; a still mouse reads zero.
        return Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0;
    }

    public bool AnyGamepadInput() {
        // True if any connected device has a pressed button or a nonzero direction.
        return InputManager.Devices.Any(a => AnyInput(a));
    }

    public bool AnyInput(InputDevice device) {
        return device.AnyButton || device.Direction.Value != Vector2.zero;
    }
#region Slide Input Detection
    public static Direction GetSlideInputDirection(int deviceIndex = 0) {
        // Static entry point that resolves the index to a device and forwards it to the
        // singleton's instance overload.
        return Singleton<InputController>.Instance.GetSlideInputDirection(InputController.GetInputDevice(deviceIndex));
    }

    public Direction GetSlideInputDirection(InputDevice device) {
        if (device == null) { return Direction.None; }
        // A D-pad change after the D-pad cooldown takes priority over the stick path and resets
        // the slide timer.
        if (_TimeSinceLastValidSlideInput > DPadSlideInputCooldown && device.DPad.HasChanged) {
            Vector2 v = device.DPad.Vector;
            _TimeSinceLastValidSlideInput = 0;
            return GetDpadDirection(v);
        }

        // Only the newest history entry is a candidate; the older entries act as filters.
        Direction dir = _PrevDirections[0];
        Direction back = dir.Back();

        // A direction that appears more than once in the five entries is treated as held and
        // dropped, so a flick is reported once. For example, a history of [NorthEast, NorthEast,
        // None, None, None] returns None.
        if (_PrevDirections.Count(d => d == dir) > 1) {
            return Direction.None;
        } else if (_PrevDirections.Any(d => d == back) && _TimeSinceLastValidSlideInput < ReverseSlideInputCooldown) {
            return Direction.None;
        } else if (_TimeSinceLastValidSlideInput < SideSlideInputCooldown) {
            return Direction.None;
        }

        // An accepted slide resets the timer and replaces the sample window with a zero-filled
        // array, so the next slide is computed only from samples taken after this one.
        if (dir != Direction.None) {
			_PrevDirection = dir;
            Debug.DrawRay(GameInfo.Player.ActorPosition, dir.DirectionVector() * 50f, Color.blue);
            _TimeSinceLastValidSlideInput = 0;
            _AnalogDirections = new Vector3[_AnalogDirections.Length];
        }

        return dir;
    }
	#endregion

	/// <summary>
	/// The comparison is strict, so points exactly distance apart are not close enough.
	/// </summary>
	public bool CloseEnough(Vector3 a, Vector3 b, float distance) {
		return Vector3.Distance(a, b) < distance;
	}

    /// <summary>
    /// Gets the right stick vector.
    /// </summary>
    /// <returns>The right stick vector.</returns>
    /// <param name="deviceIndex">Device.</param>
    public Vector3 GetRightStickVector(int deviceIndex) {
        return GetRightStickVector(InputController.GetInputDevice(deviceIndex));
    }
	public Vector3 GetRightStickVector(InputDevice device) {
        if (device == null) { return Vector3.zero; }
        // Zero when no device is at the index.
        return device.RightStick.Vector;
    }

    public Direction GetSlideInput(int deviceIndex) {
        return Singleton<InputController>.Instance.GetSlideInput(InputController.GetInputDevice(deviceIndex));
    }

    /// <summary>
    /// Turns the sample window into a slide. It averages the samples and takes the change from the
    /// oldest to the newest sample. It then requires the average to exceed TileResetAmount, the
    /// change to point along the average (dot at least AnalogDirectionAccurancy) and the change to
    /// be at least AnalogMinAcceleration long. A stick held steady has zero change and yields None.
    /// </summary>
    public Direction GetSlideInput(InputDevice device) {
        if (device == null) { return Direction.None; }
        _AverageAnalogDir = Vector3.zero;
        _DiffAnalogDir = Vector3.zero;

		int arrayLength = _AnalogDirections.Length;
		for (int i = arrayLength - 1; i >= 0; i--) {
			Singleton<InputController>.Instance._AverageAnalogDir += _AnalogDirections[i];
		}

		// Here is an example with the default values. A window of
		// [(0.8,0.8),(0.6,0.6),(0.4,0.4),(0.2,0.2),(0,0)] gives an average of (0.4,0.4) with
		// length 0.57, a change of (0.8,0.8) with length 1.13, and a dot of 1. All three tests
		// pass, and GetAnalogDirection returns NorthEast.
		_DiffAnalogDir = _AnalogDirections[0] - _AnalogDirections[arrayLength - 1];
        _DiffAnalogMagnitude = _DiffAnalogDir.magnitude;

        _AverageAnalogDir /= _AnalogDirections.Length;

        // Normalizing a zero vector gives zero in Unity, so an empty window produces a dot of 0
        // and fails the accuracy test.
        _AnalogDotProduct = Vector3.Dot(_AverageAnalogDir.normalized, _DiffAnalogDir.normalized);
        if (_AverageAnalogDir.magnitude <= TileResetAmount || _AnalogDotProduct < AnalogDirectionAccurancy || _DiffAnalogMagnitude < AnalogMinAcceleration)
        {
            return Direction.None;
        }

        return GetAnalogDirection(_AverageAnalogDir);
    }

    public Vector2 GetDPadInput()
    {
        // Reads device 0 only and returns zero when no device is connected.
        if (GetInputDevice(0) == null)
        {
            return Vector2.zero;
        }
        return GetInputDevice(0).DPad.Value;
    }

    #region Handler Helpers
    /// <summary>
    /// Maps a D-pad vector onto the grid diagonals: up to NorthWest, down to SouthEast, right to
    /// NorthEast and left to SouthWest. The vertical axis wins when both are set, so (1,1) gives
    /// NorthWest.
    /// </summary>
    private Direction GetDpadDirection(Vector3 direction) {
        if (direction.y > 0) {
            return Direction.NorthWest;
        } else if (direction.y < 0) {
            return Direction.SouthEast;
        } else if (direction.x > 0) {
            return Direction.NorthEast;
        } else if (direction.x < 0) {
            return Direction.SouthWest;
        }

        return Direction.None;
    }

    /// <summary>
    /// Translates the analog input to a polar grid direction.
    /// </summary>
    /// <returns>The direction.</returns>
    /// <param name="direction">Direction.</param>
    private Direction GetAnalogDirection(Vector3 direction)
    {
        // Deadzones are read from the singleton. Only the four diagonals can result; a vector
        // inside either deadzone, such as (0.4, 0.1), stays None.
        float h = Singleton<InputController>.Instance.HorizontalDeadzone;
        float v = Singleton<InputController>.Instance.VerticalDeadzone;
        Direction _direction = Direction.None;

        // Filter diagonals
        if (direction.x > h) {
            if (direction.y > v) {
                //Diag up right
                _direction = Direction.NorthEast;
            } else if (direction.y < -v) {
                //Diag down right
                _direction = Direction.SouthEast;
            }
        } else if (direction.x < -h) {
            if (direction.y > v) {
                //Diag up left
                _direction = Direction.NorthWest;
            } else if (direction.y < -v) {
                //Diag down left
                _direction = Direction.SouthWest;
            }
        }

        return _direction;
    }
    #endregion
#region Misc Device Requests
    public static InputDevice GetInputDevice(int deviceIndex) {
        // Out-of-range indices give null, which every device overload here turns into a neutral
        // result.
        if (InputManager.Devices.Count <= deviceIndex) { return null; }
        return InputManager.Devices[deviceIndex];
    }

    public static Vector3 GetInputDirection(int deviceIndex = 0) {
        return GetInputDirection(GetInputDevice(deviceIndex));
    }

    public static Vector3 GetInputDirection(InputDevice device) {
        if (device == null) { return Vector3.zero; }
        // The left and right sticks are added per axis, so both sticks steer and each axis can
        // reach 2 when they agree; the Vector2 converts to a Vector3 with z of 0.
        float x = device.LeftStick.X + device.RightStick.X;
        float y = device.LeftStick.Y + device.RightStick.Y;

        return new Vector2(x, y);
	}
#endregion
    // External Method containing logic for StartButton
    public static bool GetStartButtonInput() {
        // The Start, Menu and Plus controls count through their bool conversion on every frame
        // they are held, unlike the WasPressed checks further down, while Space counts only on the
        // frame it goes down.
        return InputManager.ActiveDevice.CommandWasPressed || InputManager.ActiveDevice.GetControl(InputControlType.Start) || InputManager.ActiveDevice.GetControl(InputControlType.Menu) || InputManager.ActiveDevice.GetControl(InputControlType.Plus) || Input.GetKeyDown(KeyCode.Space);
    }

    // External Method containing logic for Confirmation button
    // Works together with InputManager.ActiveDevice to access all InControl enabled actions
    public static bool GetConfirmationInput() {
        // Reads InputManager.ActiveDevice rather than an index, so whichever device last had input
        // can confirm; Return is the keyboard alternative.
        return InputManager.ActiveDevice.Action1 || Input.GetKeyDown(KeyCode.Return);
    }
    public static bool GetConfirmationInput(int deviceIndex) {
        return GetConfirmationInput(GetInputDevice(deviceIndex));
    }

    public static bool GetConfirmationInput(InputDevice device) {
        if (device == null) { return false; }
        return device.Action1;
    }

    // External Method containing logic for Menu buttons.
    public static bool GetMenuInput() {
        return GetMenuInput(GetInputDevice(0));
    }

    public static bool GetMenuInput(InputDevice device) {
        if (device == null) { return false; }
        // WasPressed makes this true only on the frame Action4 goes down.
        return device.GetControl(InputControlType.Action4).WasPressed;
    }

    public static bool GetSettingsInput() {
        // Escape is also read by GetCancelInput, so one press satisfies both.
        return GetSettingsInput(GetInputDevice(0)) || Input.GetKeyDown(KeyCode.Escape);
    }

    public static bool GetSettingsInput(InputDevice device) {
        if (device == null) { return false; }
        return device.GetControl(InputControlType.Start).WasPressed ||
            device.GetControl(InputControlType.Back).WasPressed ||
            device.GetControl(InputControlType.Select).WasPressed ||
            device.GetControl(InputControlType.Menu).WasPressed ||
            device.GetControl(InputControlType.Command).WasPressed;
    }

    // External Method containing logic for Cancel button
    // Works together with InputManager.ActiveDevice to access all InControl enabled actions
    public static bool GetCancelInput() {
        return InputManager.ActiveDevice.Action2 || Input.GetKeyDown(KeyCode.Escape);
    }
    public static bool GetCancelInput(int deviceIndex) {
        return GetCancelInput(GetInputDevice(deviceIndex));
    }
    public static bool GetCancelInput(InputDevice device) {
        if (device == null) { return false; }
        return device.Action2;
    }

	public static bool GetSlideActivate(int deviceIndex = 0) {
		return GetSlideActivate(GetInputDevice(deviceIndex));
	}
	public static bool GetSlideActivate(InputDevice device) {
        if (device == null) { return false; }
		// Either trigger activates the slide.
		return device.RightTrigger || device.LeftTrigger;
	}

    public static bool GetDrinkPotion(int deviceIndex = 0) {
        // Space is also read by GetStartButtonInput, so one press can satisfy both.
        return Input.GetKeyDown(KeyCode.Space) || GetDrinkPotion(InputController.GetInputDevice(deviceIndex));
    }
    public static bool GetDrinkPotion(InputDevice device) {
        if (device == null) { return false; }
        return device.Action3;
    }

	public static bool GetUpInput(int deviceIndex) {
		return GetUpInput(GetInputDevice(deviceIndex));
	}
	public static bool GetUpInput(InputDevice device) {
        if (device == null) { return false; }
        // Compares the device's Direction Y against the dead zone, so it stays true on every frame
        // the input is held, not just on the press.
        return device.Direction.Y > AnalogDeadZone;
	}

	public static bool GetDownInput(int deviceIndex) {
		return GetDownInput(GetInputDevice(deviceIndex));
	}
	public static bool GetDownInput(InputDevice device) {
        if (device == null) { return false; }
		return device.Direction.Y < -AnalogDeadZone;
	}

	public static bool GetLeftInput() {
		// The arrow key counts only on its key-down frame, while the stick counts for as long as
		// it is held.
		return GetLeftInput(0) || Input.GetKeyDown(KeyCode.LeftArrow);
	}
	public static bool GetLeftInput(int deviceIndex) {
		return GetLeftInput(GetInputDevice(deviceIndex));
	}
	public static bool GetLeftInput(InputDevice device) {
        if (device == null) { return false; }
		return device.Direction.X < -AnalogDeadZone;
	}

	public static bool GetRightInput() {
		return GetRightInput(0) || Input.GetKeyDown(KeyCode.RightArrow);
	}
	public static bool GetRightInput(int deviceIndex) {
		return GetRightInput(GetInputDevice(deviceIndex));
	}
	public static bool GetRightInput(InputDevice device) {
        if (device == null) { return false; }
        return device.Direction.X > AnalogDeadZone;
	}

	public static bool GivePerkInput() {
        // Returns false unless DebugController has debug controls turned on.
        if (Singleton<DebugController>.Instance.DebugControls == false) return false;
		return Input.GetKeyDown(KeyCode.P) || InputManager.ActiveDevice.Action4;
	}
}
