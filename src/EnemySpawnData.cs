/*
 * Spawns an enemy squad onto a floor's enemy-spawnable tiles, spread over frames. SpawnEnemies
 * merges the squad's entries into one pool entry per enemy type with summed counts.
 * PerformSpawning first fills tiles that ask for a specific type. It then places the remaining
 * counts on shuffled random tiles, one per frame, until each type is used up or tiles run out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemySpawnData : Singleton<EnemySpawnData>
{
	[HideInInspector]
    public EnemySquad[] EnemySquads;

		public void SpawnEnemies(FloorInfo floor, EnemySquad squad)
		{
				if (squad == null)
				{
						return;
				}

				var floorSpawnableComplexPositions = floor.EnemySpawnableTiles.ToList();

				var enemySpawnPool = new List<EnemySpawnPoolEntry>();
				//Populate pool
				foreach (var enemyEntry in squad.Collection)
				{
						var enemyData = enemyEntry.EnemyType;
						if (enemyData == null)
								continue;

						// Entries of the same type merge: counts 2 and 3 become a single entry
						// with Count 5.
						var poolEntry = enemySpawnPool.FirstOrDefault(e => e.EnemyType.Equals(enemyData.EnemyType));
						if (poolEntry == null)
						{
								poolEntry = new EnemySpawnPoolEntry
								{
										EnemyType = enemyData.EnemyType,
										EnemyData = enemyData
								};
								enemySpawnPool.Add(poolEntry);
						}

						poolEntry.Count += enemyEntry.Count;
				}

				StartCoroutine(PerformSpawning(enemySpawnPool, floorSpawnableComplexPositions));


		}

		private IEnumerator PerformSpawning(List<EnemySpawnPoolEntry> enemySpawnPool, 
				List<TileBase> spawnTiles)
		{
			//Priority
			var priorityTiles = spawnTiles.Where(s => s._SeedInfo.SpawnPriorityEnemyType != EnemyType.None).ToList();
			var tilesUsed = new List<TileBase>();
			foreach (var tile in priorityTiles)
			{
				var targetType = tile._SeedInfo.SpawnPriorityEnemyType;
				var pool = enemySpawnPool.FirstOrDefault(e => e.EnemyType.Equals(targetType));
				// A priority tile whose type is absent or used up stays available for random
				// spawning.
				if (pool != null && pool.Count > 0)
				{
					pool.Count--;
					tilesUsed.Add(tile);
					ActorFactory.SpawnActor(pool.EnemyData, tile);
					yield return new WaitForEndOfFrame();
				}
			}

			//Clear used tiles
			spawnTiles = spawnTiles.Except(tilesUsed).ToList();

			//Basic shuffle
			spawnTiles.Shuffle();

			foreach (var spawnPoolEntry in enemySpawnPool)
			{
					// When tiles run out, the remaining count is dropped and later types get
					// nothing.
					while (spawnPoolEntry.Count > 0 && spawnTiles.Any())
					{
							var spawnTile = spawnTiles.PickRandom();
							ActorFactory.SpawnActor(spawnPoolEntry.EnemyData, spawnTile);
							yield return new WaitForEndOfFrame();
							spawnPoolEntry.Count--;
							// Removing the tile keeps two enemies from sharing it.
							spawnTiles.Remove(spawnTile);
					}
			}


		}

		private class EnemySpawnPoolEntry
		{
			public EnemyType EnemyType;
			public EnemyTypeData EnemyData;
			public int Count;
		}
}
