/*
 * Shows this object only when the perk store holds an ExtraHelpingPerk, checked once on Start.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Enables/Disables Objects as into games that have vs not
/// </summary>
public class ExtraHelpingsEnabler : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(Singleton<PerkStore>.Instance.Perks.Any(p => p is ExtraHelpingPerk));
    }
}
