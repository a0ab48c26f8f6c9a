using System;
using UnityEngine;

/// <summary>
/// Class holding abilities to allow for editing while blockboss
/// is in play (for dev use only).  Will not offer much use in 
/// released version.
/// </summary>
public class AbilityController : MonoBehaviour
{
    private Ability[] abilities;

	// Use this for initialization
	public void Start ()
    {
        
    }

    private void UpdateAbilites()
    {
        abilities = GetComponentsInChildren<Ability>();
    }

    public Ability this[string abilityKey]
    {
        get
        {
            for (int i = 0; i < abilities.Length; i++)
            {
                Ability ability = abilities[i];

                if (ability.Key.Equals(abilityKey, StringComparison.CurrentCultureIgnoreCase))
                {
                    return ability;
                }
            }

            return null;
        }
    }

    public void AddAbility<T>() where T : Ability
    {
        UpdateAbilites();
    }

    public void RemoveAbility(String key)
    {
        
    }
}
