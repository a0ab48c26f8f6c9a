/*
 * Rotates this camera transform between two Euler rotations: SetCameraFlip tweens to the chosen
 * one over duration, and ResetCameraFlip snaps instantly to the unflipped rotation.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFlip : Singleton<CameraFlip>
{
    public Vector3 FlippedRotation;
    public Vector3 UnFlippedRotation;

    public void SetCameraFlip(bool value, float duration)
    {
        var rotation = value ? FlippedRotation : UnFlippedRotation;
        this.transform.DORotate(rotation, duration);
    }

    public void ResetCameraFlip()
    {
        this.transform.rotation = Quaternion.Euler(UnFlippedRotation);
    }
}
