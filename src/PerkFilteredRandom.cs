/*
 * Draws the perks a vendor offers. A perk is a valid pick when it is available (enabled and, for a
 * player perk, unlocked), not already held, not excluded by a held perk's ExcludedFromAcquiring,
 * and not already in the set being drawn. A new session starts over from the given pool.
 */
using System.Collections.Generic;
using System.Linq;

public class PerkFilteredRandom : FilteredRandom<PerkData>
{
    private List<PerkData> _CurrentSet = new List<PerkData>();

    public PerkFilteredRandom() : base(new List<PerkData>(), 0)
    {
        AllowInvalidAfterExaustedAttempts = false;
    }

    public void NewSession(List<PerkData> perkPool)
    {
        _Collection = new List<PerkData>(perkPool);
        _History.Clear();
    }

    /// <summary>
    /// Up to count different perks; fewer when the pool runs out of valid ones.
    /// </summary>
    public List<PerkData> GetRandomSet(int count)
    {
        _CurrentSet = new List<PerkData>();

        for (int i = 0; i < count; i++)
        {
            var perk = GetNextRandom();
            if (perk == null)
            {
                break;
            }

            _CurrentSet.Add(perk);
        }

        return _CurrentSet;
    }

    protected override bool InvalidPick(PerkData pick)
    {
        var heldPerks = Singleton<PerkStore>.Instance.Perks;

        return base.InvalidPick(pick)
               || !pick.IsAvailable()
               || _CurrentSet.Contains(pick)
               || heldPerks.Any(p => p.Data == pick)
               || heldPerks.Any(p => p.Data.ExcludedFromAcquiring != null && p.Data.ExcludedFromAcquiring.Contains(pick));
    }
}
