/*
 * When the potion starts, the actor collects every pickup on the current floor, and each enemy
 * holding items runs its TakeItem coroutine toward the player.
 */
using System.Linq;


public class ThiefPotionStatus : PotionStatus {
	
	protected override void StartStatusEffect(){
		base.StartStatusEffect();

		FloorInfo houseArrest = Singleton<FloorController>.Instance.CurrentFloor;

		foreach(PickupBase pickup in houseArrest.GetComponentsInChildren<PickupBase>()){
			pickup.ActorAquirePickup(Actor);
		}

		foreach(GridEnemyController enemy in houseArrest.Enemies){
			if(enemy.Inventory == null || !enemy.Inventory.Items.Any())
				continue;

			GameInfo.StartChildCoroutine(enemy.Inventory.TakeItem(GameInfo.Player));
		}

	}


}
