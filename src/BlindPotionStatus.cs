/*
 * Blinds the actor by registering this status with the LightController while it runs and
 * unsubscribing when it stops; if the player ignores negative potion effects, the status removes
 * itself before any base start-up runs.
 */
using UnityEngine;

public class BlindPotionStatus : PotionStatus, IDarknessSubscriber
{
    protected override string ScrollingText_OnApplication => "BLIND";

    public bool PersistBetweenFloors => DurationType == StatusDurationType.Floor;

    public FloorInfo Floor => Actor.Floor;

    protected override void StartStatusEffect()
    {
        if (ShouldIgnoreNegativeEffect())
        {
            RemoveStatus();
            return;
        }
        base.StartStatusEffect();
        Singleton<LightController>.Instance.Register(this);
    }
    protected override void StopStatusEffect(bool playEffects = true)
    {
        Singleton<LightController>.Instance.Unsubscribe(this);
        base.StopStatusEffect(playEffects);
    }
}
