/*
 * Moves two anchors to the given world points, runs a colored zap beam between them for the
 * duration, then ends it.
 */
using System.Collections;
using UnityEngine;

public class UnstableLightning : MonoBehaviour
{
    public LichZapBeamEffect Beam;
    public Transform StartAnchor;
    public Transform EndAnchor;

    public IEnumerator Run(Vector3 start, Vector3 end, float duration, Color color)
    {
        StartAnchor.position = start;
        EndAnchor.position = end;
        Beam.SetColor(color);
        Beam.StartZap(StartAnchor, EndAnchor);
        yield return new WaitForSeconds(duration);
        Beam.EndZap();
    }
}
