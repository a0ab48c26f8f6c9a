using UnityEngine;
using _DataPersistance.Plunge;

/// <summary>
/// Becomes usable, and shows its book object, only once the count of drink potion stats reaches
/// MinPotionsDiscovered; with the default of 3, three recorded potions are needed. A hit opens the
/// potion unlockables lookup.
/// </summary>
public class PotionUnlockableLookupActor : InteractableActor
{
    public GameObject BookGameObject;
    public int MinPotionsDiscovered = 3;
    public Direction SpawnDirection;

    public override bool IsDieing()
    {
        return false;
    }

    protected void Start()
    {
        Interactable = Singleton<ProgressController>.Instance.GetStats<DrinkPotionStat>().Count >=
                       MinPotionsDiscovered;
        BookGameObject.SetActive(Interactable);
    }

    protected override void Interact()
    {
        Singleton<MasterGameStateController>.Instance.OpenPotionUnlockablesLookup();
    }
}
