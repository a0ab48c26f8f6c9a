/*
 * Holds the current limits on cost and placed items, recomputed when FloorController reports a new
 * floor. It also exposes the same rate formulas for any difficulty value.
 */
using System.Linq;
using UnityEngine;

public class DifficultyController : MonoBehaviour
{
		public float CostRatePerFloor = 0.5f;
		public float PlacedItemsRatePerFloor = 0.25f;

		public static DifficultyController Instance;

		//difficulty numbers
		public int FloorNumberDifficulty;

		public int AllowedPlacedItems = 1;
		public int AllowedCost = 1;


		private void Awake()
		{
				// Whichever instance wakes last becomes Instance.
				Instance = this; 	
		}

		private void Start()
		{
				Singleton<FloorController>.Instance.OnNewFloorReached += OnNewFloorReached;
		}

		private void OnNewFloorReached(FloorInfo floor)
		{
				// Difficulty is FloorNumberDifficulty minus 2, never below 1, and anything under 3
				// keeps both limits at 1. For example, 7 gives 5, so cost is ceil(0.5 × 5) = 3 and
				// items are ceil(0.25 × 5) = 2.
				var floorDifficultyNumber = Mathf.Max(1, FloorNumberDifficulty - 2);

				if (floorDifficultyNumber < 3)
				{
						AllowedCost = 1;
						AllowedPlacedItems = 1;
						return;
				}

				AllowedCost = Mathf.CeilToInt(CostRatePerFloor * floorDifficultyNumber);
				AllowedPlacedItems = Mathf.CeilToInt(PlacedItemsRatePerFloor * floorDifficultyNumber);
		}

		public int GetAllowedCost(int floorDifficulty)
		{
				return Mathf.CeilToInt(CostRatePerFloor * floorDifficulty);
		}

		public int GetAllowedPlacedItems(int floorDifficulty)
		{
				return Mathf.CeilToInt(PlacedItemsRatePerFloor * floorDifficulty);
		}
}
