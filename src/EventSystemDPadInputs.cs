/*
 * Sends UI move events to the selected object from D-pad input. A repeat delay means a held
 * direction steps once per 0.15 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemDPadInputs : MonoBehaviour
{
	//Basic input handling for the Event System to work consistently with DPad input
	float timer = 0;
	float timeBetweenInputs = 0.15f;
	GameObject currentButton;
	AxisEventData currentAxis;	

	void Update ()
	{
		// New moves are read only when the delay has fully run out.
		if (timer == 0)
		{
			currentAxis = new AxisEventData(EventSystem.current);
			currentButton = EventSystem.current.currentSelectedGameObject;

			var input = InputController.Instance.GetDPadInput();

			//Up
			if (input.y > 0.0f)
			{
				currentAxis.moveDir = MoveDirection.Up;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				timer = timeBetweenInputs;				
			}
			//Down
			else if (input.y < 0.0f)
			{
				currentAxis.moveDir = MoveDirection.Down;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				timer = timeBetweenInputs;				
			}
			//Right
			if (input.x > 0.0f)
			{
				currentAxis.moveDir = MoveDirection.Right;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				timer = timeBetweenInputs;				
			}
			//Left
			else if (input.x < 0.0f)
			{
				currentAxis.moveDir = MoveDirection.Left;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				timer = timeBetweenInputs;				
			}
		}	

		if (timer > 0)
		{
			// Unscaled time keeps the repeat delay running while the time scale is zero.
			timer = timer - Time.unscaledDeltaTime;
		}
		else
		{
			// Clamping to exactly 0 lets the equality check at the top fire on the next frame.
			timer = 0;
		}
					
	}
}
