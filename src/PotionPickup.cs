/*
 * A potion pickup that carries a potion type and a drink count, shown through a potion UI setter
 * and a free-refill badge. A Random type is resolved to a concrete potion during Initialize. A
 * player's pickup is handed to the PotionStore, while an enemy receives a PotionInventoryItem that
 * copies the type and drink count.
 */
using System;

using UnityEngine;

public class PotionPickup : PickupBase
{
	public PotionType Type;
	public int PotionDrinkCount = 1;

	public Transform PotionInventoryItemPrefab;
	
	public PotionUiSetter Setter;
	public FreeRefillsUiPotionSetter FreeRefillUiSetter;

	public override PickupItemType PickupItemType { get { return PickupItemType.Potion; } }

	public override bool DisplayImmunityText { get { return false; } }

	public void InitPotion(PotionType type, int drinkCount = 1)
	{
		PotionDrinkCount = drinkCount;
		Type = type;
		Setter.PotionType = type;
	}

	public void UpdateRefill()
	{
		// The badge shows only for counts above 1: a count of 2 shows it and a count of 1 hides
		// it.
		FreeRefillUiSetter.gameObject.SetActive((PotionDrinkCount > 1));
	}

	public override void Initialize(IOccupiable space, Action<Transform> actorEntrance = null)
	{
		UpdateRefill();
		base.Initialize(space, actorEntrance);
		if (Type == PotionType.Random)
		{
			// GetRandom(false) yields a concrete potion, and the setter is updated so the UI shows
			// that type instead of Random.
			var randomPotion = PotionStore.GetRandom(false);
			Type = randomPotion.Type;
			Setter.PotionType = Type;
		}
	}

	public override void ActorAquirePickup(IInventoryHolder actor)
	{
		if (!ShouldRegisterPickup(actor))
			return;

		if (actor is GridEnemyController)
		{
			var inventoryAsset = Singleton<ActorFactory>.Instance
				.GetPickupData(PickupItemType)
				.InventoryAsset;
			var potion = SpawnAndGiveInventoryItem(inventoryAsset, actor);
			if (Type != PotionType.Random)
			{
				var potionItem = (PotionInventoryItem)potion;
				potionItem.PotionType = Type;
				potionItem.DrinkCount = PotionDrinkCount;
			}
		}
		else if (actor is GridPlayerController) {
			AudioHelper.PlaySfx(GameInfo.SfxLibrary.ItemPickedup);
			Singleton<PotionStore>.Instance.PickedUpPotion(this);
		}
		base.ActorAquirePickup(actor);
	}

	protected override InventoryItem SpawnAndGiveInventoryItem(GameObject inventoryItemPrefab, IInventoryHolder giveToActor)
	{
		if (giveToActor.Inventory == null)
		{
			Logger.Error(giveToActor.transform.name + " is missing inventory component");
			return null;
		}
		// Unlike the base version, this sets the potion type and drink count on the new item
		// before adding it to the holder's inventory.
		var item = (Instantiate(inventoryItemPrefab, transform.position, transform.rotation) as GameObject).GetComponent<PotionInventoryItem>();
		item.PotionType = Type;
		item.DrinkCount = PotionDrinkCount;
		giveToActor.Inventory.Add(item);
		return item;
	}
}
