/*
 * Draws a scrolling sine-wave line between StartPoint and EndPoint with a LineRenderer, with an
 * aura effect attached at each end. StartTractorBeam sets the target, enables the line and spawns
 * the auras; StopTractorBeam hides the line and fizzles the auras. While the beam is active and
 * both ends exist, Update rebuilds the points every frame and advances the wave phase. Start
 * fetches the LineRenderer, so the beam can be started only after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(LineRenderer))]
public class LichTractorBeam : MonoBehaviour
{
    LineRenderer _Beam;
    public EffectFactory.Effect StartPortalAuraEffect;
    public EffectFactory.Effect EndPortalAuraEffect;

    public float waveHeight = 10f;
    /// <summary>
    /// Wave phase clock; it advances only on frames when the beam is drawn.
    /// </summary>
    float time = 0f;
    public int numberOfPoints = 1000;
    public Vector3 StartOffset;
    public Transform StartPoint;
    public Vector3 EndOffset;
    public Transform EndPoint;
    public float Frequency = 1f;
    public float Speed = 1f;
    GameObject _StartAuraEffectInstance;
    GameObject _EndAuraEffectInstance;

    List<Vector3> _Points = new List<Vector3>();

    public bool _Active;

    // Start is called before the first frame update
    void Start()
    {
        _Beam = GetComponent<LineRenderer>();
        _Beam.enabled = false;
    }

    public void StartTractorBeam(Transform target)
    {
        EndPoint = target;
        _Active = true;
        _Beam.enabled = true;
        _StartAuraEffectInstance = StartPortalAuraEffect.Spawn(StartPoint.position)
            .AttachTo(StartPoint.gameObject);
        _EndAuraEffectInstance = EndPortalAuraEffect.Spawn(EndPoint.position)
            .AttachTo(EndPoint.gameObject);
    }

    public void StopTractorBeam()
    {
        _Active = false;
        _Beam.enabled = false;
        _StartAuraEffectInstance.Fizzle(fromSize: 0.0f);
        _EndAuraEffectInstance.Fizzle(fromSize: 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (_Active == false || StartPoint == null || EndPoint == null)
        {
            return;
        }

        GeneratePoints();
        _Beam.positionCount = _Points.Count;
        _Beam.SetPositions(_Points.ToArray());
        // Increasing time shifts the sine phase by Speed per second, which makes the wave scroll
        // along the line.
        time += Time.deltaTime;
    }

    void GeneratePoints()
    {
        Vector3 srcPoint = StartPoint.position + StartOffset;
        Vector3 fulLineVector = EndPoint.position + EndOffset - srcPoint;
        var length = fulLineVector.magnitude;
        Vector3 normalizedLine = fulLineVector / length;
        // Perpendicular to the line in the XY plane, and the direction in which the wave swings.
        Vector3 normalVector = new Vector3(normalizedLine.y, -normalizedLine.x);
        _Points.Clear();
        // For example, a length of 10 with 1000 points gives 0.01 spacing. Since i runs from 0 to
        // 999, the points span from the start to 9.99 along the line.
        float pointDistance = length / numberOfPoints;
        for (int i = 0; i < numberOfPoints; i++)
        {
            var observedPoint = (normalizedLine * i * pointDistance) + (normalVector * Mathf.Sin(i * pointDistance * Frequency + (time * Speed)));
            _Points.Add(observedPoint + srcPoint);
        }
    }
}
