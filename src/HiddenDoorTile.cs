/*
 * Exit trap door that can start invisible and impassable, then rise into view when Reveal runs as
 * a coroutine. Initialize hides Visual and sets Hidden when ShouldStartHidded returns true. While
 * the door is hidden, CanMoveInto and CanTeleportTo refuse and Update skips unlocking. The reveal
 * shakes the door, optionally focuses the camera, tweens Visual up from the offset and clears
 * Hidden at the end. After that, Update unlocks the door once the player has landed and no key or
 * cheat-death pickup remains on the floor.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class HiddenDoorTile : TrapDoorExitTile
{
   public string Id;

   public float RevealTime = 0;
   public Vector3 HiddenOffsetPos = Vector3.zero;
   public Ease RevealEase;
   public EffectFactory.Effect RisingEffect;
   public EffectFactory.Effect DoneRisingEffect;
   public GameObject Visual;

   [Header("Shake")]
   public GameObject ShakeGameObject;
   public bool TakeCameraFocus = true;
   public float ShakeDuration = 2f;
   public float ShakeStrength = 1f;
   public int ShakeVibro = 1;
   public float ShakeRandom = 90f;
   public bool ShakeFadeOut = true;
   public Ease ShakeEase;

   /// <summary>
   /// Subclasses override this to start visible; the base class always starts hidden.
   /// </summary>
   protected virtual bool ShouldStartHidded() {
      return true;
   }

   public IEnumerator Reveal() {
      // Calling Reveal on a door that is already visible returns at once.
      if (!Hidden)
         yield break;

      yield return RevealSequene();
   }

   IEnumerator RevealSequene() {
      Visual.SetActive(true);
      RisingEffect.Spawn(Visual.transform.position).AttachTo(Visual);
      ShakeGameObject.transform.DOShakePosition(ShakeDuration, ShakeStrength, ShakeVibro, ShakeRandom, false, ShakeFadeOut).SetEase(ShakeEase);
      if (TakeCameraFocus) CameraStateController.Instance.StartFocusing(transform, Vector3.zero);
      AudioHelper.PlaySfx(Sfx.StoneRumble);
      // From().SetRelative() animates from the local position plus HiddenOffsetPos back to the
      // current position, and the coroutine waits for that tween before it releases the camera and
      // clears Hidden.
      yield return Visual.transform.DOLocalMove(HiddenOffsetPos, RevealTime, false).SetEase(RevealEase).From().SetRelative().WaitForCompletion();
      if (TakeCameraFocus) CameraStateController.Instance.StopFocusing(transform);
      DoneRisingEffect.Spawn(Visual.transform.position);
      Hidden = false;
   }

   public override void Initialize(TileSeedInfo seedInfo) {
      if (ShouldStartHidded()) {
         Hidden = true;
         Visual.SetActive(false);
      } else {
         Hidden = false;
      }
      base.Initialize(seedInfo);
   }

   public override bool CanMoveInto(Direction direction, bool IsNpc = true, bool ignoreOccupied = false) {
      if (Hidden)
         return false;

      return base.CanMoveInto(direction, IsNpc, ignoreOccupied);
   }

   public override bool CanTeleportTo() {
      return base.CanTeleportTo() && !Hidden;
   }
   protected override void Update() {
      if (_Unlocked || Hidden) {
         return;
      }

      //We don't want to unlock while the player is plunging (it'll break the state system)
      var hasPlayerLanded = !GameInfo.Player.IsPlunging();
      //The floor should also not have a keypickup or key in it
      var floorHasKeyPickup = FloorInfo.Current.GetComponentInChildren<KeyPickup>() != null;
      var floorHasCellblockKeyPickup = FloorInfo.Current.GetComponentInChildren<CellblockKeyPickup>() != null;
      var floorHasKeyInventoryItem = FloorInfo.Current.GetComponentInChildren<KeyInventoryItem>() != null;
      var floorHasCheatDeathPickup = FloorInfo.Current.GetComponentInChildren<CheatDeathPickup>() != null;
      // Unlike the base check, this also blocks unlocking while a cellblock key pickup or a
      // cheat-death pickup is on the floor.
      var shouldBeUnlocked = ( hasPlayerLanded && !floorHasKeyPickup && !floorHasCellblockKeyPickup && !floorHasKeyInventoryItem && !floorHasCheatDeathPickup);

      if (shouldBeUnlocked) {
         Unlock();
      }
   }
}
