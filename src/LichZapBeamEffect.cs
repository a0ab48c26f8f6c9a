/*
 * Draws a jittering lightning line between two transforms and spawns effects at both ends.
 * StartZap records the ends, spawns the end effects and draws the line at once. Update redraws it
 * each frame while active, and EndZap fizzles the effects. LateUpdate turns the LineRenderer on or
 * off only when _Active has changed, so the line appears or disappears at the end of the frame in
 * which StartZap or EndZap ran.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LichZapBeamEffect : MonoBehaviour
{
    LineRenderer _Beam;
    LineRenderer Beam
    {
        get
        {
            // Fetched on first use, so SetColor and StartZap can run before any of this
            // component's own frame callbacks.
            if (_Beam == null)
            {
                _Beam = GetComponent<LineRenderer>();
            }
            return _Beam;
        }
    }

    public void SetColor(Color color)
    {
        Beam.startColor = color;
        Beam.endColor = color;
        if (StartEffect != null)
        {
            StartEffect.Color = color;
            StartEffect.OverrideColor = true;
        }

        if (EndEffect != null)
        {
            EndEffect.Color = color;
            EndEffect.OverrideColor = true;
        }
    }

    float time = 0f;
    public float Height = 1f;
    int numberOfPoints = 1000;
    public Vector3 StartOffset;
    public Transform StartPoint;
    public Vector3 EndOffset;
    public Transform EndPoint;
    public float Frequency = 1f;
    public float Speed = 1f;
    public float PointsPerUnityDistance = 1f;

    List<Vector3> _Points = new List<Vector3>();
    public bool _Active;
    bool _WasActive;
    public EffectFactory.Effect StartEffect;
    public EffectFactory.Effect EndEffect;

    public System.Collections.IEnumerator PlayZap(Transform start, Transform end, float duration)
    {
        StartZap(start, end);
        yield return new WaitForSeconds(duration);
        EndZap();
    }

    public void StartZap(Transform start, Transform end)
    {
        EndPoint = end;
        StartPoint = start;
        _Active = true;
        _StartEffectInstance = StartEffect.Spawn(StartPoint.position + StartOffset);
        _EndEffectInstance = EndEffect.Spawn(EndPoint.position + EndOffset);
        // Drawn immediately so the points are in place before the first Update.
        UpdateBeam();
    }

    public void EndZap()
    {
        _Active = false;
        // Each fizzle takes its length from that effect's own FizzleDuration.
        _StartEffectInstance.Fizzle(fromSize: 0.0f, duration: StartEffect.FizzleDuration);
        _EndEffectInstance.Fizzle(fromSize: 0.0f, duration: EndEffect.FizzleDuration);
    }

    // Update is called once per frame
    void Update()
    {
        if (_Active == false || StartPoint == null || EndPoint == null)
        {
            return;
        }

        UpdateBeam();

        time += Time.deltaTime;
    }

    void UpdateBeam()
    {
        GeneratePoints();
        Beam.positionCount = _Points.Count;
        Beam.SetPositions(_Points.ToArray());
    }

    void LateUpdate()
    {
        // Compared against the last applied value, so the enabled flag is written only when it
        // changes.
        if (_WasActive != _Active)
        {
            Beam.enabled = _Active;
            _WasActive = _Active;
        }
    }

    GameObject _StartEffectInstance;
    GameObject _EndEffectInstance;

    void GeneratePoints()
    {
        Vector3 srcPoint = StartPoint.position + StartOffset;
        Vector3 dstPoint = EndPoint.position + EndOffset;
        var distanceToTarget = Vector3.Distance(srcPoint, dstPoint);
        // The point count follows the length. For example, 4.7 units at 2 points per unit
        // truncates to 9 points, spaced 4.7 / 9 ≈ 0.52 apart.
        numberOfPoints = (int)(distanceToTarget * PointsPerUnityDistance);
        Vector3 fullLineVector = dstPoint - srcPoint;
        var length = fullLineVector.magnitude;
        Vector3 normalizedLine = fullLineVector / length;
        Vector3 normalVector = new Vector3(normalizedLine.y, -normalizedLine.x);
        _Points.Clear();
        float pointDistance = length / numberOfPoints;
        for (int i = 0; i < numberOfPoints; i++)
        {
            // The random term is added inside the sine's phase on every redraw, so each point
            // jumps to a new offset each frame, which produces the flicker.
            var observedPoint = (normalizedLine * i * pointDistance) + (normalVector * Mathf.Sin(i * pointDistance * Frequency + Random.Range(-Height, Height) + (time * Speed)));
            _Points.Add(observedPoint + srcPoint);
        }
    }

    void OnDestroy()
    {
        _StartEffectInstance.Fizzle(fromSize: 0.0f);
        _EndEffectInstance.Fizzle(fromSize: 0.0f);
    }
}
