/*
 * Hosts the potion detail card. Each selection sends the previous card to the offscreen anchor,
 * where it destroys itself, and spawns the new card there to slide to the center anchor. Cancel
 * pops the master game state.
 */
using UnityEngine;

public class PotionUnlockableFrameModule : Module
{
	public float TransitionTime = .5f;
	public Transform Container;
	public Transform OffscreenAnchor;
	public Transform CenterAnchor;
	public PotionUnlockableDetailsModule Prefab;

	PotionUnlockableDetailsModule _Current;

	public void OnUnlockableSelected(PotionData potion)
	{
		// Despawn runs before SpawnNew overwrites _Current, so the old card is still reachable.
		DespawnCurrent();
		SpawnNew(potion);
	}

	void DespawnCurrent()
	{
		if (_Current == null)
			return;

		_Current.TransionOut(OffscreenAnchor, TransitionTime);
	}

	void SpawnNew(PotionData potion)
	{
		_Current = Instantiate(Prefab, OffscreenAnchor.position, Quaternion.identity, Container);
		// Cards are created non-interactable because they only display the potion.
		_Current.Initialize(potion, false);
		_Current.TransitionIn(CenterAnchor, TransitionTime);
	}


	public void OnInputKeyInvoked(InputKeyEntryData inputKey)
	{
		switch (inputKey.InputKey)
		{
			case InputController.InputKeyType.Cancel:
				Leave();
				break;
		}
	}

	void Leave()
	{
		Singleton<MasterGameStateController>.Instance.PopState();
	}
}
