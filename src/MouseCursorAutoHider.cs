/*
 * Toggles the system cursor each frame. It hides the cursor on gamepad direction input or an arrow
 * key press and shows it again on mouse movement, unless ForceHide keeps it hidden.
 */
using UnityEngine;

using IC = InControl;

public class MouseCursorAutoHider : MonoBehaviour {
	public bool DisableOnGamepadMovement = true;
	public bool DisableOnArrorKeys = true;
	public bool ShowOnMouseMovement = true;
	public bool ForceHide;

	void Start()
    {

	}

	void Update () {
		if (ForceHide) {
			Cursor.visible = false;
			return;
		}
		if (DisableOnGamepadMovement && GamePadMovement()) {
			Cursor.visible = false;
		}
		if (DisableOnArrorKeys && ArrorKeys()) {
			Cursor.visible = false;
		}
		// This check runs last, so mouse movement in the same frame as a key or stick input leaves
		// the cursor visible.
		if (ShowOnMouseMovement && MouseMovement()) {
			Cursor.visible = true;
		}
	}

	bool MouseMovement() {
		if (Input.GetAxis("Mouse X") != 0) { return true; }
		if (Input.GetAxis("Mouse Y") != 0) { return true; }
		return false;
	}

	bool ArrorKeys () {
		return Input.GetKeyDown(KeyCode.UpArrow) ||
			Input.GetKeyDown(KeyCode.RightArrow) ||
			Input.GetKeyDown(KeyCode.DownArrow) ||
			Input.GetKeyDown(KeyCode.LeftArrow);
	}

	bool GamePadMovement() {
		// Any nonzero direction from InControl's active device counts, with no dead zone.
		if (InControl.InputManager.ActiveDevice.Direction.X != 0) { return true; }
		if (InControl.InputManager.ActiveDevice.Direction.Y != 0) { return true; }
		return false;
	}
}
