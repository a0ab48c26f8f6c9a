/*
 * Perk list for depositing, built as a new list of the Data of each collected perk.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class DepositPerkSelectionNavigationModule : NavigationBarModule<PerkSelectionNavigationItem, PerkData>
{
    protected override List<PerkData> GetNavigationItemData()
    {
        return PerkStore.Instance.CollectedPerks.Select(p => p.Data).ToList();
    }
}
