/*
 * Drives a pulsing enrage look on the actor: a looping scale and colour tween plus an attached
 * particle effect, chosen from tiers. Several callers can each request a tier by subscribing with
 * their own key, and the highest requested tier is shown. When the last subscriber leaves, or on
 * destroy, the tweens stop, the effect fizzles, and scale and colour ease back to 1 and white.
 * Tiers get a back reference to this controller in Start, which they need to reach the actor.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ActorEnrageVisualController : MonoBehaviour
{
    private ActorBase _Actor;

    public float Scale
    {
        get => _Actor.Animator.GetScale();
        set => _Actor.Animator.SetScale(value);
    }

    public Color Color
    {
        get => _Actor.Animator.GetColor();
        set
        {
            // Colour writes are skipped while the player is plunging, so tweens keep running
            // without tinting the actor then.
            if (!GameInfo.Player.IsPlunging())
            {
                _Actor.Animator.SetColor(value);
            }
        }
    }

    public EnrageLevel[] EnrageTiers;

    public float TransitionTime = 0.5f;

    /// <summary>
    /// Maps each caller's key to the tier index it asked for; a second request from the same key
    /// replaces its first.
    /// </summary>
    private Dictionary<object, int> _Subscribers = new Dictionary<object, int>();

    private EnrageLevel _Current;

    private void Start()
    {
        _Actor = GetComponentInParent<ActorBase>();
        foreach (var level in EnrageTiers)
        {
            level.EnrageCtrl = this;
        }
    }

    public void SetLevel(object subscriber, int level)
    {
        // Out-of-range tiers are ignored without recording the subscriber.
        if (level < 0 || level >= EnrageTiers.Length)
        {
            return;
        }

        _Subscribers.AddOrUpdate(subscriber, level);
        UpdateEnrageLevel();
    }

    private void UpdateEnrageLevel()
    {
        if (!_Subscribers.Any())
        {
            EndEnrage();
            return;
        }

        // The highest requested tier wins: subscribers asking for 0 and 2 show tier 2.
        var level = _Subscribers.Values.Max();
        SetEnrage(EnrageTiers[level]);
    }

    private void SetEnrage(EnrageLevel level)
    {
        // Unlike the other visual controllers, this ends and restarts the tier even when it is
        // already current, resetting the pulse.
        if (_Current != null)
        {
            _Current.End();
        }

        _Current = level;
        _Current.Start();
    }

    public void EndEnrage(object subscriber)
    {
        _Subscribers.SafeRemove(subscriber);
        UpdateEnrageLevel();
    }

    public void EndEnrage()
    {
        // Clearing the subscribers here means a direct call also drops every caller's request.
        _Subscribers.Clear();
        if (_Current != null)
        {
            _Current.End();
        }

        // Eases back from wherever the pulse left scale and colour instead of snapping.
        DOTween.To(() => Scale, x => Scale = x, 1, TransitionTime);
        DOTween.To(() => Color, x => Color = x, Color.white, TransitionTime);
    }

    /// <summary>
    /// Stops the tweens and the attached effect when the component goes away.
    /// </summary>
    private void OnDestroy()
    {
        EndEnrage();
    }

    [System.Serializable]
    public class EnrageLevel
    {
        public float MinScale;

        public float MaxScale;

        public Color StartColor;

        public Color EndColor;

        public float TransitionTime = 0.5f;

        public Ease Ease = Ease.InOutSine;

        [HideInInspector]
        public ActorEnrageVisualController EnrageCtrl;

        private Tween _ScaleTween;

        private Tween _ColorTween;

        private GameObject _EffectInstance;

        public EffectFactory.Effect Effect;

        public void Start()
        {
            // Scale
            EnrageCtrl.Scale = MinScale;
            // Starts from MinScale and swings to MaxScale and back forever, one leg every
            // TransitionTime seconds.
            _ScaleTween = DOTween.To(() => EnrageCtrl.Scale, x => EnrageCtrl.Scale = x, MaxScale, TransitionTime)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease);

            // Color
            EnrageCtrl.Color = StartColor;
            _ColorTween = DOTween.To(() => EnrageCtrl.Color, x => EnrageCtrl.Color = x, EndColor, TransitionTime)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease);

            // Particles
            SpawnEffect();
        }

        private void SpawnEffect()
        {
            // The effect is parented to the actor so it follows it while the tier is active.
            _EffectInstance = Effect.Spawn(EnrageCtrl._Actor.CenterOfMass).AttachTo(EnrageCtrl._Actor.gameObject);
        }

        public void End()
        {
            if (_ScaleTween != null)
            {
                _ScaleTween.Kill();
                _ScaleTween = null;
            }

            if (_ColorTween != null)
            {
                _ColorTween.Kill();
                _ColorTween = null;
            }

            _EffectInstance.Fizzle(0, 0);
        }
    }
}
