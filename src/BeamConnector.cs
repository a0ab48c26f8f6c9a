/*
 * Holds a line renderer and the two transforms it connects; no logic here.
 */
using UnityEngine;

public class BeamConnector : MonoBehaviour
{
    public LineRenderer Beam;
    public Transform Source;
    public Transform Destination;
}
