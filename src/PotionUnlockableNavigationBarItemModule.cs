/*
 * A potion entry in the unlockables bar. A potion never received shows the hidden icon and gets a
 * disabled Button, while any other potion shows its own type.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotionUnlockableNavigationBarItemModule : NavigationBarItem<PotionData>
{
	public PotionUiSetter Setter;
	public Button Button;

	PotionUnlockableFrameModule _UnlockableMenuCtrl;
	public bool Missing;

	void Awake()
	{
		Button = GetComponent<Button>();
		_UnlockableMenuCtrl = GetComponentInParent<PotionUnlockableFrameModule>();
	}

	public override void Initialize(PotionData data, bool selectable)
	{
		base.Initialize(data, selectable);

		if (data.PotionReceivedCount() <= 0)
		{
			Button.enabled = false;
			Setter.PotionType = PotionType.Hidden;
		}
		else
			Setter.PotionType = data.Type;
	}

	protected override void ElementSelected()
	{
		base.ElementSelected();

		// No received-count check is made here, so any selection of this entry opens its card.
		AudioHelper.PlaySfx(Sfx.UiClick);
		_UnlockableMenuCtrl.OnUnlockableSelected(Data);
	}
}
