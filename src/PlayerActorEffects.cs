/*
 * Gives the player a damage reaction of a camera shake and a background screen flash, using the
 * inspector strength and colour values. Everything else is inherited from the base actor effects.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(GridActorController))]
public class PlayerActorEffects : ActorEffects
{
    protected GridPlayerController Player => (GridPlayerController)Actor;

    public float PlayerHitScreenShakeDuration = 1;

    public float PlayerHitScreenShakeStrength = 3;

    public float PlayerHitShockWaveStrength = 2;

    public int PlayerHitShockWaveRadius = 4;

    public float PlayerHitShockwaveDuration = 0.5f;

    public Color ScreenFlashColor;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Replaces the base damaged effect; the base particle spawn is not called here.
    /// </summary>
    protected override void ActorDamagedEffect(IGridActor actor, int damagedTaken)
    {
        CameraShake.Play(PlayerHitScreenShakeDuration, PlayerHitScreenShakeStrength, true, Ease.Linear, 10, 90);
        EffectsController.PlayScreenFlash(FlashType.Background, this.ScreenFlashColor, 0.5f, 1);
    }
}
