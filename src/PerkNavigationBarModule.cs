/*
 * Fills the perk bar from the store's enabled pool with player perks first, keeping the pool's
 * order within each group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PerkNavigationBarModule : NavigationBarModule<PerkNavigationBarItemModule, PerkData>
{
	public Sprite MissingPerkImage;

	protected override List<PerkData> GetNavigationItemData()
	{
		return new List<PerkData>(Singleton<PerkStore>.Instance.EnabledPerkPool).OrderBy(p => !p.PlayerPerk).ToList();
	}
}
