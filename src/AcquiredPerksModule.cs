/*
 * Rebuilds the journal's perk list each time it is activated, using the perk store. The first perk
 * flagged as starting goes into a fixed slot, and every other perk gets a newly instantiated
 * element under the container.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AcquiredPerksModule : Module
{
    public Transform AcquiredPerksContainer;
    public AcquiredPerkElement AcquiredPerkPrefab;
    public AcquiredPerkElement StartingPerk;

    protected override void OnActivated()
    {
        base.OnActivated();
        UpdatePerkEntries();
    }

    private void UpdatePerkEntries()
    {
        ClearPerkEntries();
        var perks = Singleton<PerkStore>.Instance.Perks;
        // If no perk is flagged as starting, the fixed slot keeps what it showed before. If
        // several are flagged, only the first is shown, and the others appear neither in the slot
        // nor in the list.
        UpdateStartingPerk(perks.FirstOrDefault(p => p.StartingPerk));
        InitializePerkElements(perks.Where(p => !p.StartingPerk).ToList());
    }

    private void UpdateStartingPerk(PerkBase perk)
    {
        if (perk == null)
        {
            return;
        }

        StartingPerk.SetPerk(perk.Data);
    }

    private void InitializePerkElements(List<PerkBase> perks)
    {
        perks.ForEach(InitializePerkElement);
    }

    private void InitializePerkElement(PerkBase perk)
    {
        Instantiate(AcquiredPerkPrefab, AcquiredPerksContainer).SetPerk(perk.Data);
    }

    private void ClearPerkEntries()
    {
        foreach (Transform child in AcquiredPerksContainer)
        {
            Destroy(child.gameObject);
        }
    }
}
