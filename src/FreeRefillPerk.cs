/// <summary>
/// Raises the potion drink count by one. On acquisition it reveals a random potion and gives it
/// with 1 + 1 = 2 drinks.
/// </summary>
public class FreeRefillPerk : PerkBase
{
    public override int PotionDrinkCountModifer { get { return 1; } }

    public override bool OnAcquired()
    {
        var potionData = PotionStore.GetRandom(true);
        Singleton<PotionStore>.Instance.RevealPotion(potionData.Type);
        Singleton<PotionStore>.Instance.GivePotion(potionData, 1 + PotionDrinkCountModifer);

        return true;
    }
}
