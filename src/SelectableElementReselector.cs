/*
 * Restores UI focus to the last selected element when the gamepad direction is nonzero, or when an
 * arrow key goes down while the event system has nothing selected. Gamepad movement reselects even
 * if something is already selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using IC = InControl;

public class SelectableElementReselector : MonoBehaviour {
	void Update() {
		if (GamePadMovement() || (ArrorKeys() && EventSystem.current.currentSelectedGameObject == null)) {
			if (SelectableElement._lastSelectedElement != null) {
				SelectableElement._lastSelectedElement.Select();
			}
		}
	}

	bool ArrorKeys () {
		return Input.GetKeyDown(KeyCode.UpArrow) ||
			Input.GetKeyDown(KeyCode.RightArrow) ||
			Input.GetKeyDown(KeyCode.DownArrow) ||
			Input.GetKeyDown(KeyCode.LeftArrow);
	}

	bool GamePadMovement() {
		if (IC.InputManager.ActiveDevice.Direction.X != 0) { return true; }
		if (IC.InputManager.ActiveDevice.Direction.Y != 0) { return true; }
		return false;
	}
}
