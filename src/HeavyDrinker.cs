/// <summary>
/// Declares a perk with no members of its own, so it overrides nothing from PerkBase.
/// </summary>
public class HeavyDrinker : PerkBase
{

}
