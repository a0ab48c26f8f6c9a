/*
 * Replaces the transitions with fixed one-second waits: going away waits first and then hides the
 * group, coming in shows it at once and then waits. WaitForSeconds uses scaled time, so a zero
 * timeScale stalls both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartMenuUiController : UiController<StartMenuUiController>
{
	public override IEnumerator TransitionAway(CanvasGroup canvasGroup)
	{
		yield return new WaitForSeconds(1);
		canvasGroup.alpha = 0;
		canvasGroup.gameObject.SetActive(false);
	}

	public override IEnumerator TransitionIn(CanvasGroup canvasGroup)
	{
		canvasGroup.alpha = 1;
		canvasGroup.gameObject.SetActive(true);
		yield return new WaitForSeconds(1);
	}
}
