/*
 * Hosts the perk detail card. Each selection sends the shown card to the offscreen anchor, where
 * it destroys itself, and spawns a new card there that slides to the center anchor. Cancel pops
 * the master game state, and the give-perk input adds the shown perk to the store.
 */
using DG.Tweening;
using UnityEngine;

public class PerkUnlockablesFrameModule : Module
{
	public float TransitionTime = .5f;
	public Transform Container;
	public Transform OffscreenAnchor;
	public Transform CenterAnchor;
	public PerkSelectionNavigationItem Prefab;

	PerkSelectionNavigationItem _Current;

	protected override void OnActivated()
	{
		AudioHelper.PlaySfx(Sfx.UiOpenMenu);
		base.OnActivated();
	}

	protected override void OnDeactivated()
	{
		AudioHelper.PlaySfx(Sfx.UiCloseMenu);
		base.OnDeactivated();
	}

	public void OnPerkUnlockableSelected(PerkData perk)
	{
		// Despawn runs first, while _Current still points at the old card.
		DespawnCurrent();
		SpawnNew(perk);
	}

	void DespawnCurrent()
	{
		if (_Current == null)
			return;

		_Current.TransionOut(OffscreenAnchor, TransitionTime);
	}

	void SpawnNew(PerkData perk)
	{
		_Current = Instantiate(Prefab, OffscreenAnchor.position, Quaternion.identity, Container);
		_Current.Initialize(perk, false);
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

	public void Update()
	{
		// This is checked every frame while a card exists, so each frame the input reports true
		// adds the perk once more.
		if (_Current != null && InputController.GivePerkInput())
			Singleton<PerkStore>.Instance.Add(_Current.Data);
	}
}
