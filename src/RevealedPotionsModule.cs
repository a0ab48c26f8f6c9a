/*
 * Rebuilds the revealed-potion row on each activation, creating one element per revealed potion up
 * to MaxPotionCount.
 */
using UnityEngine;

public class RevealedPotionsModule : Module
{
    public int MaxPotionCount = 5;

    public Transform Container;
    public RevealedPotionElement Prefab;

    protected override void OnActivated()
    {
        base.OnActivated();
        ClearEntries();
        CreateEntries();
    }

    private void ClearEntries()
    {
        foreach (Transform child in Container)
        {
            Destroy(child.gameObject);
        }
    }

    private void CreateEntries()
    {
        var revealedPotions = Singleton<PotionStore>.Instance.RevealedPotions;
        for (int i = 0; i < MaxPotionCount; i++)
        {
            // With 7 potions revealed and a cap of 5, only the first 5 appear; with 3 revealed,
            // the loop stops after 3.
            if (revealedPotions.Count <= i)
            {
                break;
            }
            InitEntry(revealedPotions[i]);
        }
    }

    private void InitEntry(PotionType potionType)
    {
        Instantiate(Prefab, Container).SetPotion(potionType.GetAsset());
    }
}
