/*
 * Fires a gaze along the facing direction for up to Range spaces. ReadyAbility spawns a charging
 * effect attached to the actor's EyeSocket. ExecuteAbility removes that effect, shows a beam
 * chosen by the diagonal facing and damages each affected tile with DamageType. The charging
 * effect is also removed when the ability is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinorGaze : Ability
{
    public int Range = 10;

    private GameObject _SpawnedPrepGazeEffectInstance;

    [Header("Visuals")] public EffectFactory.Effect PrepGazeEffect;

    public EffectFactory.Effect ActiveGaze_NW;
    public EffectFactory.Effect ActiveGaze_NE;
    public EffectFactory.Effect ActiveGaze_SW;
    public EffectFactory.Effect ActiveGaze_SE;

    

    protected override IEnumerator ExecuteAbility()
    {
        if (Actor == null)
        {
            Debug.LogWarning("Failed execute minor gaze ability, actor is null");
            yield break;
        }

        // The charging effect is removed before the beam appears.
        StopPrepGazeEffect();
        
        var effect = GetActiveGazeEffect(Actor.FacingDirection);
        // A facing other than the four diagonals gets no beam effect, only a warning, and the
        // damage is still applied.
        if (effect == null)
            Debug.LogWarning("Failed to display minor gaze ability activation effect");
        else
            effect.Spawn(Actor.transform.position);

        foreach (var tile in EffectedTiles)
        {
            if(tile == null) continue;
            yield return tile.ApplyDamage(Actor.AttackPower, Actor.gameObject, Actor.FacingDirection, DamageType);
        }
            

        yield return new WaitForSeconds(0.2f);
    }

    public override void ReadyAbility()
    {
        base.ReadyAbility();
        StartPrepGazeEffect();
    }

    public void StartPrepGazeEffect()
    {
        var eyeSocket = Actor.Animator.GetAnimationSocket("EyeSocket");
        if (eyeSocket != null)
        {
            _SpawnedPrepGazeEffectInstance = PrepGazeEffect.Spawn(eyeSocket.transform.position);
            // Parenting makes the effect follow the socket as the actor animates. With no
            // EyeSocket, no charging effect is spawned.
            _SpawnedPrepGazeEffectInstance.transform.SetParent(eyeSocket.transform);
        }
    }
    
    public void StopPrepGazeEffect()
    {
        // With no spawned instance, this does nothing.
        if(_SpawnedPrepGazeEffectInstance != null)
            Object.Destroy(_SpawnedPrepGazeEffectInstance);
    }

    public override void UpdateEffectedTiles()
    {
        if(Actor.DominateSpace == null)
        {
           EffectedTiles = new TileBase[0];
            return;
        }

        Datatypes.TileHitTraceInfo tileTrace = Actor.DominateSpace.Trace(Actor.FacingDirection, true, Range, true);
        EffectedTiles = tileTrace.HitSpaces;
    }

    public EffectFactory.Effect GetActiveGazeEffect(Direction direction)
    {
        switch (direction)
        {
            case Direction.NorthEast:
                return ActiveGaze_NE;
            case Direction.NorthWest:
                return ActiveGaze_NW;
            case Direction.SouthEast:
                return ActiveGaze_SE;
            case Direction.SouthWest:
                return ActiveGaze_SW;
            default:
                return null;
        }
    }

    protected override void OnDestroy()
    {
        StopPrepGazeEffect();
        base.OnDestroy();
    }
}
