// Stand-in for InControl (gamepad input): devices with buttons and sticks whose values the host or a
// test sets (InputManager.AttachDevice, InputDevice.Press for the coming frame, InputDevice.SetControl
// to hold a value from the coming frame on). A device brings its controls up to the current frame
// (Time.frameCount) when it is read, keeping the last frame's values for WasPressed, WasReleased and
// HasChanged. With no device attached the active device is InputDevice.Null, on which nothing is
// pressed. Written from the game's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftTrigger,
        RightTrigger,
        Action1,
        Action2,
        Action3,
        Action4,
        Start,
        Back,
        Select,
        Menu,
        Command,
        Plus
    }

    public class OneAxisInputControl
    {
        const float PressThreshold = 0.5f;

        internal InputDevice device;
        internal float held;
        internal bool pressNext;
        float _value;
        float _lastValue;

        public float Value
        {
            get
            {
                Sync();
                return _value;
            }
        }

        public bool IsPressed
        {
            get { return Value > PressThreshold; }
        }

        public bool WasPressed
        {
            get { return Value > PressThreshold && _lastValue <= PressThreshold; }
        }

        public bool WasReleased
        {
            get { return Value <= PressThreshold && _lastValue > PressThreshold; }
        }

        void Sync()
        {
            if (device != null)
                device.Sync();
        }

        internal void NextFrame()
        {
            _lastValue = _value;
            _value = pressNext ? 1 : held;
            pressNext = false;
        }

        public static implicit operator bool(OneAxisInputControl control)
        {
            return control != null && control.IsPressed;
        }
    }

    public class InputControl : OneAxisInputControl
    {
    }

    // A stick or pad read off its four directions: X is right minus left, Y is up minus down.
    public class TwoAxisInputControl
    {
        readonly Func<Vector2> _read;
        Vector2 _last;

        internal TwoAxisInputControl(Func<Vector2> read)
        {
            _read = read;
        }

        public float X
        {
            get { return _read().x; }
        }

        public float Y
        {
            get { return _read().y; }
        }

        public Vector2 Value
        {
            get { return _read(); }
        }

        public Vector2 Vector
        {
            get { return _read(); }
        }

        public bool HasChanged
        {
            get { return _read() != _last; }
        }

        internal void NextFrame()
        {
            _last = _read();
        }
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None");

        readonly Dictionary<InputControlType, InputControl> _controls = new Dictionary<InputControlType, InputControl>();
        readonly InputControl _none = new InputControl();
        int _frame = -1;

        public string Name { get; private set; }

        public TwoAxisInputControl LeftStick { get; private set; }
        public TwoAxisInputControl RightStick { get; private set; }
        public TwoAxisInputControl DPad { get; private set; }

        // The pad when it is pushed, otherwise the left stick.
        public TwoAxisInputControl Direction { get; private set; }

        public InputDevice(string name)
        {
            Name = name;
            foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
                _controls[type] = new InputControl { device = this };
            LeftStick = new TwoAxisInputControl(() => Axes(InputControlType.LeftStickLeft, InputControlType.LeftStickRight, InputControlType.LeftStickDown, InputControlType.LeftStickUp));
            RightStick = new TwoAxisInputControl(() => Axes(InputControlType.RightStickLeft, InputControlType.RightStickRight, InputControlType.RightStickDown, InputControlType.RightStickUp));
            DPad = new TwoAxisInputControl(() => Axes(InputControlType.DPadLeft, InputControlType.DPadRight, InputControlType.DPadDown, InputControlType.DPadUp));
            Direction = new TwoAxisInputControl(() => DPad.Value != Vector2.zero ? DPad.Value : LeftStick.Value);
        }

        Vector2 Axes(InputControlType left, InputControlType right, InputControlType down, InputControlType up)
        {
            return new Vector2(_controls[right].Value - _controls[left].Value, _controls[up].Value - _controls[down].Value);
        }

        public InputControl Action1 { get { return _controls[InputControlType.Action1]; } }
        public InputControl Action2 { get { return _controls[InputControlType.Action2]; } }
        public InputControl Action3 { get { return _controls[InputControlType.Action3]; } }
        public InputControl Action4 { get { return _controls[InputControlType.Action4]; } }
        public InputControl LeftTrigger { get { return _controls[InputControlType.LeftTrigger]; } }
        public InputControl RightTrigger { get { return _controls[InputControlType.RightTrigger]; } }

        public bool CommandWasPressed
        {
            get { return _controls[InputControlType.Command].WasPressed; }
        }

        // The first pressed button (not a stick or pad direction), or a control that is not pressed.
        public InputControl AnyButton
        {
            get
            {
                for (var type = InputControlType.LeftTrigger; type <= InputControlType.Plus; type++)
                {
                    if (_controls[type].IsPressed)
                        return _controls[type];
                }
                return _none;
            }
        }

        public InputControl GetControl(InputControlType controlType)
        {
            return _controls[controlType];
        }

        // Holds a control at a value (0..1) from the coming frame until it is set again.
        public void SetControl(InputControlType controlType, float value)
        {
            if (this == Null)
                return;
            Sync();
            _controls[controlType].held = value;
            InputManager.MakeActive(this);
        }

        // Presses the controls for the coming frame only.
        public void Press(params InputControlType[] controlTypes)
        {
            if (this == Null)
                return;
            Sync();
            foreach (var type in controlTypes)
                _controls[type].pressNext = true;
            InputManager.MakeActive(this);
        }

        // Steps the controls to the current frame; after two quiet frames they are steady, so at
        // most three steps are needed however long the device went unread.
        internal void Sync()
        {
            int frame = Time.frameCount;
            if (_frame == frame)
                return;
            int steps = _frame >= 0 && frame > _frame ? Math.Min(frame - _frame, 3) : 1;
            _frame = frame;
            for (int i = 0; i < steps; i++)
            {
                LeftStick.NextFrame();
                RightStick.NextFrame();
                DPad.NextFrame();
                Direction.NextFrame();
                foreach (var control in _controls.Values)
                    control.NextFrame();
            }
        }
    }

    public static class InputManager
    {
        static readonly List<InputDevice> _devices = new List<InputDevice>();
        static readonly List<Type> _hiddenProfiles = new List<Type>();

        public static ReadOnlyCollection<InputDevice> Devices { get; } = new ReadOnlyCollection<InputDevice>(_devices);

        // The device that last had input, InputDevice.Null while none is attached.
        public static InputDevice ActiveDevice { get; private set; } = InputDevice.Null;

        public static void HideDevicesWithProfile(Type type)
        {
            if (!_hiddenProfiles.Contains(type))
                _hiddenProfiles.Add(type);
        }

        public static void AttachDevice(InputDevice inputDevice)
        {
            if (_devices.Contains(inputDevice))
                return;
            _devices.Add(inputDevice);
            if (ActiveDevice == InputDevice.Null)
                ActiveDevice = inputDevice;
        }

        public static void DetachDevice(InputDevice inputDevice)
        {
            _devices.Remove(inputDevice);
            if (ActiveDevice == inputDevice)
                ActiveDevice = _devices.Count > 0 ? _devices[0] : InputDevice.Null;
        }

        internal static void MakeActive(InputDevice device)
        {
            if (_devices.Contains(device))
                ActiveDevice = device;
        }
    }

    public class InControlManager : MonoBehaviour
    {
    }

    public class AndroidTVRemoteProfile
    {
    }
}
