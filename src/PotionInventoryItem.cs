/*
 * Potion item whose type setter also updates its UI setter. On Start it rolls a random type if
 * none is set, and it shows the free-refills badge only when the perk modifier is positive and
 * DrinkCount exceeds 1.
 */
using UnityEngine;

public class PotionInventoryItem : InventoryItem {
    public int DrinkCount;

    public FreeRefillsUiPotionSetter FreeRefillUiSetter;
    public PotionType _PotionType;

    public PotionType PotionType {
        get {
            return _PotionType;
        }
        set {
            _PotionType = value;
            // Setter must be assigned before PotionType is set.
            Setter.PotionType = value;
        }
    }

    public PotionUiSetter Setter;

    void Start() {
        if (PotionType == PotionType.None) {
            PotionType = PotionStore.GetRandom(false).Type;
        }

        FreeRefillUiSetter.gameObject.SetActive(Singleton<PerkStore>.Instance.PotionDrinkCountModifier > 0 && DrinkCount > 1);
    }
}
