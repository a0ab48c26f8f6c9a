/*
 * Shows a lightning look on the actor from tiers requested by any number of subscribers, using the
 * highest requested tier. Each tier spawns an attached idle effect, changes the animator playback
 * speed and loops a punch of the graphic's position. Switching tiers ends the old one first, and
 * ending everything also restores normal playback speed.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ActorLightninghEffectController : MonoBehaviour
{
    private Level _Current;

    private Dictionary<object, int> _Subscribers = new Dictionary<object, int>();

    public Level[] Levels;

    private ActorBase _Actor;

    private void Start()
    {
        _Actor = GetComponentInParent<ActorBase>();
    }

    public void SetLevel(object subscriber, int level)
    {
        // Only tiers past the end are rejected here; the index is stored as given.
        if (level >= Levels.Length)
        {
            return;
        }

        _Subscribers.AddOrUpdate(subscriber, level);
        UpdateVisualLevel();
    }

    private void UpdateVisualLevel()
    {
        if (!_Subscribers.Any())
        {
            End();
            return;
        }

        // The highest level among all subscribers is the one shown.
        var level = _Subscribers.Values.Max();
        SetLevel(Levels[level]);
    }

    public void End(object subscriber)
    {
        _Subscribers.SafeRemove(subscriber);
        UpdateVisualLevel();
    }

    public void End()
    {
        _Subscribers.Clear();
        SetLevel(null);

        // Restores normal speed, since a tier's End leaves the speed it set.
        _Actor.Animator.SetPlaybackSpeed(1);
    }

    private void SetLevel(Level level)
    {
        // Re-selecting the current tier keeps its tween and effect running instead of respawning
        // them.
        if (level == _Current)
        {
            return;
        }

        if (_Current != null)
        {
            _Current.End();
        }

        _Current = level;
        if (_Current != null)
        {
            _Current.Start(_Actor);
        }
    }

    [System.Serializable]
    public class Level
    {
        public EffectFactory.Effect IdleEffect;

        private GameObject _IdleEffectInstance;

        public float AnimationPlaybackSpeed = 1;

        public Vector3 Punch;

        public float Duration = 1;

        public int Vibration = 90;

        public float Delay = 1;

        private Tween _Tween;

        public void Start(ActorBase actor)
        {
            _IdleEffectInstance = IdleEffect.Spawn(actor.CenterOfMass).AttachTo(actor.gameObject);
            actor.Animator.SetPlaybackSpeed(AnimationPlaybackSpeed);
            // Punches the graphic's position by Punch over Duration, looping back and forth
            // forever, with Delay before the first run.
            _Tween = actor.Graphic.DOPunchPosition(Punch, Duration, Vibration, 1)
                .SetLoops(-1, LoopType.Yoyo)
                .SetDelay(Delay);
        }

        public void End()
        {
            _IdleEffectInstance.Fizzle(0, 0);
            _Tween.Kill();
        }
    }
}
