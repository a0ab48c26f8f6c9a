/*
 * Plays the sign animation between runs once the frame is activated. It shows an exit sign with
 * the number of successful runs, then an enter sign with the next number, then returns the UI to
 * no state.
 */
using System.Collections;
using UnityEngine;

public class TurboSlammerTransitionUiFrame : Module
{
	public TurboSlammerSignModule ExitSign;
	public TurboSlammerSignModule EnterSign;
	public float TimeBeforeSigns;
	public float TimeAfterSigns;

	public float LowerOffset = 300;
	public float UpperOffset = 300;
	public float TimeBetweenSigns = 1f;

	protected override void OnActivated()
	{
		base.OnActivated();
		StartCoroutine(PerformSequence());
	}

	IEnumerator PerformSequence()
	{
		var currentTurboSlammerNumber = EscapeCount();

		yield return new WaitForSeconds(TimeBeforeSigns);

		yield return ExitSignSequence(currentTurboSlammerNumber);

		yield return new WaitForSeconds(TimeBetweenSigns);

		// The enter sign gets the count plus one, so 3 successful completions show 3 on the exit
		// sign and 4 on the enter sign.
		yield return EnterSignSequence(currentTurboSlammerNumber + 1);

		yield return new WaitForSeconds(TimeAfterSigns);

		UiStateController.Instance.SetState(UiStateType.NONE);
	}

	int EscapeCount()
	{
		return Singleton<ProgressController>.Instance.GetStat<_DataPersistance.Plunge.CompletedGameSuccessfullyStat>()?.Count ?? 0;
	}

	public IEnumerator ExitSignSequence(int turboSlammerNumber)
	{
		yield return ExitSign.PerformSequence(GetEnterPositionY(), GetLeavePositionY(), turboSlammerNumber);
	}

	public IEnumerator EnterSignSequence(int turboSlammerNumber)
	{
		yield return EnterSign.PerformSequence(GetEnterPositionY(), GetLeavePositionY(), turboSlammerNumber);
	}

	float GetEnterPositionY()
	{
		// The start position sits below the frame by half its height plus LowerOffset, so a height
		// of 1000 and an offset of 300 give -800. GetLeavePositionY mirrors this above the frame,
		// and both signs use the same pair of positions.
		return -(rectTransform.sizeDelta.y / 2f + LowerOffset);
	}

	float GetLeavePositionY()
	{
		return (rectTransform.sizeDelta.y / 2f + UpperOffset);
	}
}
