/*
 * Keeps at most one looping empowered-slide effect on the actor and switches it when the level
 * index changes. Switching fizzles the old tier's spawned effect and spawns the new one at the
 * actor's last stand position, raised to its centre of mass.
 */
using UnityEngine;

public class ActorEmpoweredSlideVisualController : MonoBehaviour
{
    private EmpoweredSlideLevel _Current;

    public EmpoweredSlideLevel[] Levels;

    private ActorBase _Actor;

    private void Start()
    {
        _Actor = GetComponentInParent<ActorBase>();
        _Current = null;
    }

    public void SetLevel(int index)
    {
        // Indexes above the last tier use the last tier; a negative index ends the effect.
        index = Mathf.Min(index, Levels.Length - 1);

        if (index < 0)
        {
            End();
            return;
        }

        SetLevel(Levels[index]);
    }

    public void End()
    {
        SetLevel(null);
    }

    private void SetLevel(EmpoweredSlideLevel level)
    {
        // Setting the current tier again does nothing, so repeated calls do not respawn the
        // effect.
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
            // Spawns at the last occupied space rather than the transform, plus the offset to the
            // actor's centre of mass.
            _Current.Start(_Actor.LastSpace.StandPosition + _Actor.CenterOfMassOffset);
        }
    }

    [System.Serializable]
    public class EmpoweredSlideLevel
    {
        public EffectFactory.Effect OnProcEffect;

        private GameObject _EffectInstance;

        public void Start(Vector3 actorCenter)
        {
            _EffectInstance = OnProcEffect.Spawn(actorCenter);
        }

        public void End()
        {
            _EffectInstance.Fizzle(0, 0);
        }
    }
}
