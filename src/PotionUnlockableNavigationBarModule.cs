/*
 * Fills the potion bar with a copy of the store's enabled potions, in the store's order.
 */
using System.Collections.Generic;

public class PotionUnlockableNavigationBarModule : NavigationBarModule<PotionUnlockableNavigationBarItemModule, PotionData>
{
	protected override List<PotionData> GetNavigationItemData()
	{
		return new List<PotionData>(Singleton<PotionStore>.Instance.GetEnabledPotions());
	}
}
