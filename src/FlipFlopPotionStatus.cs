using UnityEngine;

public class FlipFlopPotionStatus : PotionStatus
{
   public float FlipDuration = 1f;

   protected override void StartStatusEffect()
   {
      base.StartStatusEffect();
      if (ShouldIgnoreNegativeEffect())
      {
         RemoveStatus();
         return;
      }
       Singleton<CameraFlip>.Instance.SetCameraFlip(true, FlipDuration);
   }

   protected override void StopStatusEffect(bool playEffects = true)
   {
        Singleton<CameraFlip>.Instance.SetCameraFlip(false, FlipDuration);
        base.StopStatusEffect(playEffects);
   }
}
