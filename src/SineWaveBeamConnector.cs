/*
 * Draws the beam between Source and Destination as a travelling sine wave. Each Update rebuilds
 * numberOfPoints positions along the line and shifts each one sideways by the sine of its distance
 * times Frequency plus time times Speed. The points are then fed to the Beam line renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class SineWaveBeamConnector : BeamConnector
{
    public int numberOfPoints = 1000;
    public float Frequency = 1;
    public float Speed = 1;

    private List<Vector3> _Points = new List<Vector3>();

    private float time = 0;

    protected void Update()
    {
        GeneratePoints();
        Beam.positionCount = _Points.Count;
        Beam.SetPositions(_Points.ToArray());

        time += Time.deltaTime;
    }

    private void GeneratePoints()
    {
        Vector3 offset = Source.position;
        Vector3 fullVector = (Destination.position - offset);
        float magnitude = fullVector.magnitude;
        Vector3 dir = fullVector / magnitude;
        // The sideways direction is the line direction turned a quarter turn in the XY plane, so
        // the wave lies in that plane.
        Vector3 perp = new Vector3(dir.y, -dir.x);

        _Points.Clear();
        float increment = magnitude / numberOfPoints;
        for (int i = 0; i < numberOfPoints; i++)
        {
            Vector3 nextPoint = (dir * i * (increment) + (perp * Mathf.Sin(i * (increment) * Frequency + (time * Speed))));
            _Points.Add(nextPoint + offset);
        }
    }
}
