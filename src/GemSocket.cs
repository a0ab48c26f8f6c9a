/*
 * Moves the socket up its parent's local Y axis by a radius and rotates its offset child from
 * Euler angles.
 */
using DG.Tweening;
using UnityEngine;

public class GemSocket : MonoBehaviour
{
    public float Radius = 2.5f;
    public Transform OffsetTransform;

    public void SetRadius(float radius)
    {
        transform.localPosition = new Vector3(0f, radius, 0f);
    }

    public void SetOffsetAngle(Vector3 angle)
    {
        OffsetTransform.localRotation = Quaternion.Euler(angle);
    }
}
