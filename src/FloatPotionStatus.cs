/*
 * Lifts the actor's graphic and bobs it with an endless DOTween yoyo while ground traps are
 * ignored; on stop the bob is killed, the graphic lands and the actor re-enters its own spaces.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FloatPotionStatus : PotionStatus
{
    private float _EffectHeightDeviation = .5f;
    private float _EffectLoopDuration = 1f;
    private Ease _EffectEase = Ease.InOutSine;

    private Vector3 _CurrentPositionOffset { get; set; }
    private Vector3 _FloatingGraphicPositionOffset = new Vector3(0, 1f);

    private Tween _OffetPositionTween;
    private bool _ShouldIgnore = true;

    public override bool ShouldIgnoreGroundTraps => _ShouldIgnore;

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();
        AudioHelper.PlaySfx(Sfx.HeavyAttackWiff);
        _CurrentPositionOffset = _FloatingGraphicPositionOffset;
        Actor.SetGraphicPositionOffset(_CurrentPositionOffset);
        // The tween swings the offset between (0,1) and (0,1.5), one second each way, eased with
        // InOutSine.
        var floatTarget = _CurrentPositionOffset + new Vector3(0, _EffectHeightDeviation);
        _OffetPositionTween = DOTween.To(() => _CurrentPositionOffset,
                                         x => _CurrentPositionOffset = x,
                                         floatTarget, _EffectLoopDuration)
                                     .SetLoops(-1, LoopType.Yoyo)
                                     .SetEase(_EffectEase)
                                     .OnUpdate(() => UpdatePlayerOffset());
    }

    /// <summary>
    /// Runs on every tween update and writes the offset to the player's graphic, using the plunge
    /// offset instead while the player is plunging.
    /// </summary>
    private void UpdatePlayerOffset()
    {
        if (Player.IsPlunging())
        {
            Player.SetGraphicPositionOffset(Player.Properties.PlungeGraphicPositionOffset);
        } else
        {
            Player.SetGraphicPositionOffset(_CurrentPositionOffset);
        }
    }
    protected override void StopStatusEffect(bool playEffects = true)
    {
        // Cleared before Actor.Enter below so ShouldIgnoreGroundTraps already reports false when
        // the actor re-enters its spaces.
        _ShouldIgnore = false;
        AudioHelper.PlaySfx(Sfx.HeavyAttackWiff);
        _OffetPositionTween.Kill();
        _OffetPositionTween = null;
        Actor.SetGraphicPositionOffset(Vector3.zero);
        Actor.Enter(new List<IOccupiable>(Actor.OccupiedSpaces));
        base.StopStatusEffect(playEffects);
    }
}
