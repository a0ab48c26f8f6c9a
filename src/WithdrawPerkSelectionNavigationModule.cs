/*
 * Perk list for withdrawing, taken from the perks the store reports as stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WithdrawPerkSelectionNavigationModule : NavigationBarModule<PerkSelectionNavigationItem, PerkData>
{
    protected override List<PerkData> GetNavigationItemData()
    {
        return PerkStore.Instance.GetStoredPerks();
    }
}
