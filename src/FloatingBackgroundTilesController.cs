/*
 * Keeps a field of background doodads around the current floor as that floor moves. Update checks
 * the floor's XY position each frame. Once the floor has moved at least MinDistanceForUpdate since
 * the last refresh, doodads at or beyond Max_DistanceFromPlayer are fizzled and dropped, and new
 * ones are spawned around the floor until the count reaches MaxDoodads. _RandomPrefabs, built in
 * Start, supplies each prefab.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using UnityEngine;

public class FloatingBackgroundTilesController : Singleton<FloatingBackgroundTilesController>
{
   public float Max_DistanceFromPlayer = 100;
   public float MinSpawnDistanceFromPlayer = 80;
   public float DistanceFromOtherDoodads = 10;
   public int MaxDoodads = 90;
   public float MinDistanceForUpdate = 10;
   public float DoodadSpawnAngle = 30f;
   public List<GameObject> Prefabs = new List<GameObject>();
   public Transform DoodadContainer;
   private List<GameObject> SpawnedDoodadTiles = new List<GameObject>();
   private Vector3 LastUpdatedPosition;
   public float ZDistance = -100f;
   FilteredRandom<GameObject> _RandomPrefabs;

   void Start() {
      // Start must run before any spawn, since SpawnDoodad draws its prefabs from this picker.
      _RandomPrefabs = new FilteredRandom<GameObject>(Prefabs, 1);
   }

   void Update()
    {
        UpdateDoodads();
   }

   private void UpdateDoodads()
   {
      var myFloorInfo = Singleton<FloorController>.Instance.CurrentFloor;
      if (myFloorInfo == null){
            return;
      }

      var currentFloorPos = new Vector3(myFloorInfo.transform.position.x, myFloorInfo.transform.position.y, 0);
      // LastUpdatedPosition starts at the origin, so the first refresh happens once the floor is
      // at least MinDistanceForUpdate away from it.
      if (Vector3.Distance(LastUpdatedPosition, currentFloorPos) < MinDistanceForUpdate) {
         return;
      }

      // The direction is taken before LastUpdatedPosition is overwritten; it only shapes the cone
      // drawn as debug lines.
      var playerMovementDirection = (currentFloorPos - LastUpdatedPosition).normalized;
      LastUpdatedPosition = currentFloorPos;

      CheckForOutOfRange(currentFloorPos);
      SpawnMoreDoodads(currentFloorPos, playerMovementDirection);
   }

   private void CheckForOutOfRange(Vector3 center) {
      // Removals are collected first because SpawnedDoodadTiles cannot change while it is being
      // enumerated.
      var toRemove = new List<GameObject>();
      foreach (var doodad in SpawnedDoodadTiles) {
         var doodadPos = new Vector3(doodad.transform.position.x, doodad.transform.position.y, 0f);
         if (Vector3.Distance(doodadPos, center) >= Max_DistanceFromPlayer) {
            toRemove.AddIfUnique(doodad);
         }
      }

      foreach (var deadDoodad in toRemove) {
         SpawnedDoodadTiles.SafeRemove(deadDoodad);
         deadDoodad.Fizzle(0,0, true);
      }
   }

   private void SpawnMoreDoodads(Vector3 center, Vector3 direction) {
      var angle = DoodadSpawnAngle / 2;
      var leftBoundary = center + Quaternion.Euler(0f, 0f, -angle) * direction * MinSpawnDistanceFromPlayer;
      var rightBoundary = center + Quaternion.Euler(0f, 0f, angle) * direction * MinSpawnDistanceFromPlayer;

      Debug.DrawLine(center, leftBoundary, Color.red, 1);
      Debug.DrawLine(center, rightBoundary, Color.yellow, 1);


      var numberToSpawn = MaxDoodads - SpawnedDoodadTiles.Count;
      Debug.Log("number to spawn " + numberToSpawn);
      while (numberToSpawn > 0) {
         var randomAngle = Random.Range(0f, 360f);
         // Positions fall at a random angle and a radius of up to MinSpawnDistanceFromPlayer
         // around the center, then get a fixed Z of ZDistance.
         var randomZDistance = Random.Range(0, MinSpawnDistanceFromPlayer);
         var spawnPos = center + (Quaternion.Euler(0f, 0f, randomAngle) * Vector3.up * randomZDistance);
         spawnPos = new Vector3(spawnPos.x, spawnPos.y, ZDistance);

         // A candidate within DistanceFromOtherDoodads of any existing doodad is discarded and
         // another is drawn, with no change to the remaining count.
         if (!SpawnedDoodadTiles.Any(s => Vector3.Distance(s.transform.position, spawnPos) <= DistanceFromOtherDoodads)) {
            SpawnDoodad(spawnPos);
            numberToSpawn--;
         }
      }
   }

   private void SpawnDoodad(Vector3 spawnPos) {
      var spawnedDoodad = Instantiate(_RandomPrefabs.GetNextRandom(), spawnPos, Quaternion.identity, DoodadContainer);
      SpawnedDoodadTiles.AddIfUnique(spawnedDoodad);
   }
}
