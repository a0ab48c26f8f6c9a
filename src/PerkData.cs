/*
 * Perk definition whose name and description come from localized text looked up by Id; its unlock
 * state and received count are read from the ProgressController singleton.
 */
using System.Collections.Generic;
using _DataPersistance.Plunge;
using localization;
using UnityEngine;

[CreateAssetMenu(fileName = "PerkData" , menuName = "Data/Perk") ]
public class PerkData : ScriptableObject
{
    public string Id;
    public string PerkName => textData.name;
    public string PerkDescription => textData.description;
    /// <summary>
    /// The cache is built from Id on first access, but GetItem is called again on every read of
    /// PerkName or PerkDescription.
    /// </summary>
    PerkText textData
    { 
        get
        {
            if (textDataCache == null)
            {
                textDataCache = new PerkItemCache(Id);
            }
            return textDataCache.GetItem();
        }
    }
    PerkItemCache textDataCache;
    public bool Enabled = true;

    public bool PlayerPerk;
    public Sprite PerkImage;
    public GameObject PerkPrefab;
    public int Priority;
    public BuffData BuffData;

    [Tooltip("Perks will not show up if this perk as been")]
    public List<PerkData> ExcludedFromAcquiring;

    /// <summary>
    /// When all perks count as seen, every perk returns 1. Otherwise the stat is matched by
    /// localized PerkName rather than by Id, and a perk with no stat returns 0.
    /// </summary>
    public int PerkReceivedCount()
    {
        if (Singleton<ProgressController>.Instance.AllPerksSeen)
            return 1;

        var stat = Singleton<ProgressController>.Instance.GetStat<RecievedPerkStat>(s => s.PerkName.Equals(PerkName));
        if (stat != null)
        {
            return stat.Count;
        }
        return 0;
    }

    public bool IsAvailable()
    {
        // A disabled perk is never available. A non-player perk needs nothing more, while a player
        // perk also needs its Id to be unlocked.
        if (!Enabled) return false;
        if (PlayerPerk && !Singleton<ProgressController>.Instance.HasPerkBeenUnlocked(Id)) return false;
        return true;
    }
}
