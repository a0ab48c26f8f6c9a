/*
 * Credits data: the prefab used for each entry type, an ordered list of entries hidden from the
 * inspector, the timing for holding entry groups and the gap between them, and the ease used to
 * move them.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

[CreateAssetMenu(fileName = "Credits", menuName = "Data/Credits")]
public class CreditsData : ScriptableObject
{
    public DG.Tweening.Ease GroupMovementEase;

    public CreditEntryModule H1_EntryPrefab;
    public CreditEntryModule H2_EntryPrefab;
    public CreditEntryModule Normal_EntryPrefab;
    public CreditEntryModule Space_EntryPrefab;

    [HideInInspector]
    public List<CreditEntry> Entries;

    public float GroupHoldTime = 4f;
    public float TimeBetweenGroups = 1f;

    public enum CreditEntryType
    {
        Normal,
        Space,
        H1,
        H2,
        H3,
        Break,
        Image
    }

    [System.Serializable]
    public class CreditEntry
    {
        public CreditEntryType Type;
        public string TextValue;
        public float WaitTime;
    }

    /// <summary>
    /// Only H1, H2, Normal and Space have prefabs. H3, Break and Image fall to default and return
    /// null, so a caller gets no prefab for them.
    /// </summary>
    public CreditEntryModule GetEntryPrefab(CreditEntryType type)
    {
        switch (type)
        {
            case CreditEntryType.H1:
                return H1_EntryPrefab;
            case CreditEntryType.H2:
                return H2_EntryPrefab;
            case CreditEntryType.Normal:
                return Normal_EntryPrefab;
            case CreditEntryType.Space:
                return Space_EntryPrefab;
            default:
                return null;
        }
    }
}
