/*
 * Moves a tile relative to a recorded start position; SetOriginalPosition must be called first,
 * because HideOffScreenBelow and RiseFromBelow read the stored world position.
 */
using DG.Tweening;
using UnityEngine;

public class TileAnimator : MonoBehaviour
{
   public Vector3 OrginalLocalPosition;
   public Vector3 OrginalPosistion;

   public void SetOriginalPosition() {
      OrginalPosistion = this.transform.position;
      OrginalLocalPosition = this.transform.localPosition;
   }
   [SerializeField] float OffscreenDistance_Below = -20f;
   [SerializeField] Ease RiseFromBelowEasyType = Ease.OutCubic;

   public void HideOffScreenBelow() {
         // For example, an original Y of 5 with the default offset of -20 puts the tile at Y -15.
         var newY = OrginalPosistion.y + OffscreenDistance_Below;
         transform.position = new Vector3(OrginalPosistion.x, newY, OrginalPosistion.z);
   }

   public void RiseFromBelow() {
      
   }
   public void Bounce(float intensity, int vibration, float elastic, float duration, int loops, Ease easeType) {
      
   }

   public void RiseFromBelow(float duration) {
         HideOffScreenBelow();
         transform.DOMoveY(OrginalPosistion.y, duration).SetEase(RiseFromBelowEasyType).OnComplete(() => {
            // Snapping back to the stored local position after the world-space tween puts the tile
            // where it was relative to its parent.
            ResetPosition();
         });
      }

   void ResetPosition() {
      transform.localPosition = OrginalLocalPosition;
   }
}
