/*
 * Moves one lich gem between its home socket and a target space, and drives its color, light and
 * beam effects. A MonsterLove state machine runs the movement. It calls the State_Enter coroutines
 * and State_Update methods named after the States values. So Recalling travels home and then
 * switches to Home, and TravelingToDestination travels out and then switches to AtDestination.
 * Initialize must run before AttachGem, SendOut or Recall, because it creates the state machine
 * they use. SendOut and Recall set _Offset and _destinationSpace, which the per-frame followers
 * read to place the gem at the target plus that offset.
 */
using Assets.Scripts.Utilites;
using DG.Tweening;
using MonsterLove.StateMachine;
using System.Collections;
using UnityEngine;
using UnityEngine.Animations;

public class LichGem : MonoBehaviour, IColorable
{
    public EffectFactory.Effect DetonationEffect;
    public EffectFactory.Effect CastingEffect;
    /// <summary>
    /// Live casting effect. Null means none is running, which lets StartCastingEffect skip spawning
    /// a second one.
    /// </summary>
    GameObject _CastingEffectInstance;

    public LightSource LightSource;

    public void StartCastingEffect()
    {
        StartCastingEffect(DefaultColor);
    }

    public void StartCastingEffect(Color color)
    {
        // Only one casting effect runs at a time; a repeated call keeps the existing instance and
        // its color.
        if (_CastingEffectInstance == null)
        {
            _CastingEffectInstance = CastingEffect
                .Spawn(transform.position)
                .AttachTo(gameObject);

            _CastingEffectInstance.SetColor(color);
        }
    }

    public void StopCastingEffect()
    {
        // Clearing the field after fizzling lets the next StartCastingEffect spawn a fresh
        // instance.
        _CastingEffectInstance.Fizzle(fromSize: 0.0f);
        _CastingEffectInstance = null;
    }

    public float LightScale = 2;
    public Color StartColor;

    // Reveal Sequence
    public float RevealDuration;
    public int FadeInSteps;

    /// <summary>
    /// Fade lerps toward this color, and the single-argument zap and casting calls use it;
    /// Initialize sets it from startingColor.
    /// </summary>
    public Color DefaultColor => StartColor;
    StateMachine<States> _StateCtrl;
    LichGemController _GemCtrl;
    public GemSocket HomeSocket;
    public SpriteRenderer Sprite;

    Vector3 _Offset;
    IOccupiable _destinationSpace;
    public float Speed = 10;

    public RotationConstraint RotConstraint;

    public void Initialize(LichGemController gemCtrl, GemSocket homeSocket, Color startingColor, bool startRevield)
    {
        RotConstraint.AddSource(gemCtrl.GemRootSrcConstraint);
        StartColor = startingColor;
        // Must come before AttachGem, which changes state on this machine.
        _StateCtrl = StateMachine<States>.Initialize(this);
        AttachGem(gemCtrl, homeSocket);
        // Unrevealed gems start black; StartGemRevealSequence or Fade later brings them up to
        // StartColor.
        SetColor(startRevield ? StartColor : Color.black);
    }

    public void AttachGem(LichGemController gemCtrl, GemSocket homeSocket)
    {
        _GemCtrl = gemCtrl;
        HomeSocket = homeSocket;
        // Entering Recalling flies the gem to its new home socket, then the state machine settles
        // it in Home.
        _StateCtrl.ChangeState(States.Recalling);
    }

    public void StartGemRevealSequence()
    {
        StartCoroutine(Fade(FadeInSteps, RevealDuration));
    }

    public IEnumerator Fade(int numberOfSteps, float duration)
    {
        // Example: 4 steps over 1 s gives 0.25 s waits and 0.25 increments. The inclusive loop
        // applies 0, 0.25, 0.5, 0.75 and 1, which is five values, so the last wait ends 1.25 s
        // after the start.
        float stepDuration = duration / numberOfSteps;
        float stepAmount = 1.0f / numberOfSteps;
        for(int stepNumber = 0; stepNumber <= numberOfSteps; stepNumber++)
        {
            float value = stepNumber * stepAmount;
            Fade(value);
            yield return new WaitForSeconds(stepDuration);
        }
    }

    public void Fade(float value)
    {
        Color startColor = DefaultColor;
        Color endColor = Color.black;
        // A value of 0 gives black and no light; 1 gives the start color and light sizes of
        // LightScale.
        SetColor(Color.Lerp(endColor, startColor, value));
        LightSource.DimSizeScale = value * LightScale;
        LightSource.BrightSizeScale = value * LightScale;
    }

    public IEnumerator Zap(Vector3 offset, Color color, float duration)
    {
        // Only a gem that has a destination and is, or is about to be, AtDestination fires. Any
        // other gem ends at once without waiting.
        if(_destinationSpace == null || _StateCtrl.IsOrWillBeState(States.AtDestination) == false)
        {
            yield break;
        }

        StartZap(_destinationSpace.transform, offset, color);
        yield return new WaitForSeconds(duration);
        EndZap();
    }

    public LichZapBeamEffect BeamEffect;
    [Header("Beam")]
    public Vector3 BeamSrcOffset;

    public void StartZap(Transform target, Vector3 offset)
    {
        StartZap(target, offset, DefaultColor);
    } 

    public void StartZap(Transform target, Vector3 offset, Color color)
    {
        BeamEffect.SetColor(color);
        StartCastingEffect(color);
        BeamEffect.StartOffset = BeamSrcOffset;
        BeamEffect.EndOffset = offset;
        BeamEffect.StartZap(transform, target);
    }

    public void EndZap()
    {
        StopCastingEffect();
        BeamEffect.EndZap();
    }

    public void SetColor(Color color, float duration)
    {
        // DOTween tweens only the sprite; the beam and casting colors are left as they were.
        Sprite.DOColor(color, duration);
    }

    public void SetColor(Color color)
    {
        Sprite.color = color;
        BeamEffect.SetColor(color);
        // Also stored on the CastingEffect, which StartCastingEffect spawns from.
        CastingEffect.Color = color;
    }

    public bool IsOutBound()
    {
        // Counts pending states too, so a gem that was just sent out is already outbound before
        // its travel coroutine begins.
        return _StateCtrl.IsOrWillBeState(States.TravelingToDestination) || _StateCtrl.IsOrWillBeState(States.AtDestination);
    }

    public void SendOut(IOccupiable space, Vector3 offset)
    {
        _Offset = offset;
        _destinationSpace = space;
        _StateCtrl.ChangeState(States.TravelingToDestination);
    }
    
    public void Recall()
    {
        _Offset = Vector3.zero;
        // Skipping Home avoids re-entering Recalling, which would fly an already seated gem home
        // again.
        if (_StateCtrl.State != States.Home)
        {
            _StateCtrl.ChangeState(States.Recalling);
        }
    }

    public void Detonate()
    {
        DetonationEffect.Spawn(transform.position)
            .SetColor(DefaultColor);
        // The gem object stays in the scene; the controller's DetonateGems destroys it afterwards.
        Sprite.enabled = false;
    }

    enum States
    {
        Home,
        TravelingToDestination,
        AtDestination,
        Recalling
    }

    IEnumerator Travel(Transform destination)
    {
        if (destination == null)
        { yield break; }

        float startTime = Time.time;
        float distCovered;
        float distance;
        // Runs until distCovered exceeds the current remaining distance by one unit, and stops
        // early if the destination is destroyed.
        do
        {
            if (destination == null)
            { break; }

            // Distance moved equals elapsed time times Speed..
            distance = Vector3.Distance(transform.position, destination.transform.position);
            // Elapsed time times Speed grows each frame while the distance shrinks, so
            // fractionOfJourney rises. For example, Speed 10 at 0.1 s with 5 units left moves 0.2
            // of the remaining gap. Vector3.Lerp clamps the fraction to 1, so the gem lands on the
            // target once distCovered passes the distance.
            distCovered = (Time.time - startTime) * Speed;
            float fractionOfJourney = distCovered / distance;

            transform.position = Vector3.Lerp(transform.position, destination.position + _Offset, fractionOfJourney);
            yield return new WaitForEndOfFrame();
        }
        while (distCovered < distance + 1);
    }

    IEnumerator Recalling_Enter()
    {
        // Clearing the target first makes Zap refuse to fire while the gem returns.
        _destinationSpace = null;
        yield return Travel(HomeSocket.transform);
        _StateCtrl.ChangeState(States.Home);
    }

    void Home_Update()
    {
        // Pinned each frame so the gem tracks its socket as the controller spins and resizes the
        // ring.
        transform.position = HomeSocket.transform.position;
    }

    IEnumerator TravelingToDestination_Enter()
    {
        if (_destinationSpace == null)
        {
            // With no target there is nowhere to fly, so the gem heads home instead.
            _StateCtrl.ChangeState(States.Recalling);
            yield break;
        }

        yield return Travel(_destinationSpace.transform);
        _StateCtrl.ChangeState(States.AtDestination);
    }

    void AtDestination_Update()
    {
        if (_destinationSpace == null)
        {
            _StateCtrl.ChangeState(States.Recalling);
            return;
        }
        // Follows the moving target each frame, keeping the offset set by SendOut.
        transform.position = _destinationSpace.transform.position + _Offset;
    }
}
