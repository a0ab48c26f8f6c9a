/*
 * A perk entry in the unlockables bar. A perk never received gets the bar's placeholder image and
 * a disabled Button. A received perk shows its image and, when selected, plays a click and has the
 * parent frame show its card.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkNavigationBarItemModule : NavigationBarItem<PerkData>
{
	public Image Thumbnail;
	public Button Button;

	PerkNavigationBarModule NavigationBar;
	PerkUnlockablesFrameModule _UnlockableMenuCtrl;

	/// <summary>
	/// Both parents are looked up once here, so the entry must be created inside both of them.
	/// </summary>
	void Awake()
	{
		Button = GetComponent<Button>();
		NavigationBar = GetComponentInParent<PerkNavigationBarModule>();
		_UnlockableMenuCtrl = GetComponentInParent<PerkUnlockablesFrameModule>();
	}

	public override void Initialize(PerkData data, bool selectable)
	{
		base.Initialize(data, selectable);

		if (Data.PerkReceivedCount() <= 0)
		{
			Button.enabled = false;
			Thumbnail.sprite = NavigationBar.MissingPerkImage;
		}
		else
			Thumbnail.sprite = data.PerkImage;
	}

	protected override void ElementSelected()
	{
		base.ElementSelected();

		if (Data.PerkReceivedCount() > 0)
		{
			AudioHelper.PlaySfx(Sfx.UiClick);
			_UnlockableMenuCtrl.OnPerkUnlockableSelected(Data);
		}
	}
}
