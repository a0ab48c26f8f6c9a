/*
 * Strings the line of an arc effect between two followed points: Source plus SourceOffset and
 * Target plus TargetOffset, both in world space. Every LateUpdate the line is rebuilt as PointCount
 * points on a curve that rises ArcHeight above the straight line at its middle. Nothing is drawn
 * while either end is missing.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class ArcTargets : MonoBehaviour
{
    public Transform Source;
    public Vector3 SourceOffset;
    public Transform Target;
    public Vector3 TargetOffset;

    public float ArcHeight = 1f;
    public int PointCount = 20;

    private LineRenderer _Line;

    private void Awake()
    {
        _Line = GetComponent<LineRenderer>();
    }

    private void LateUpdate()
    {
        if (Source == null || Target == null)
        {
            return;
        }

        var start = Source.position + SourceOffset;
        var end = Target.position + TargetOffset;
        var points = new Vector3[PointCount];

        for (int i = 0; i < PointCount; i++)
        {
            // t runs 0..1 along the line; 4t(1-t) is 0 at both ends and 1 in the middle.
            float t = i / (float)(PointCount - 1);
            points[i] = Vector3.Lerp(start, end, t) + Vector3.up * (ArcHeight * 4f * t * (1f - t));
        }

        _Line.positionCount = PointCount;
        _Line.SetPositions(points);
    }
}
