/*
 * Finds Ability components on the same game object by key, compared case-insensitively in the
 * current culture, or by exact runtime type; first match or null.
 */
using System;
using System.Linq;
using UnityEngine;

public class Abilities : MonoBehaviour
{

    public Ability[] AbilityCollection
    {
        get { return GetComponents<Ability>(); }
    }

    public Ability this[string key]
    {
        get { return AbilityCollection.FirstOrDefault(a => a.Key.Equals(key, StringComparison.CurrentCultureIgnoreCase)); }
    }

    public Ability this[Type type]
    {
        get { return AbilityCollection.FirstOrDefault(a => a.GetType().Equals(type)); }
    }

}
