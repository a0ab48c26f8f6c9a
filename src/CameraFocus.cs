/*
 * Marks a point the camera can focus on. It announces its creation and removal through
 * MessageController and gives its screen position for a given camera.
 */
using UnityEngine;

public class CameraFocus : MonoBehaviour
{
    public bool Active = true;

    public Vector3 GetScreenPosition(Camera camera)
    {
        return camera.WorldToScreenPoint(transform.position);
    }

    void Start()
    {
        MessageController.SendMessage("CameraFocusSpawned");
    }

    void OnDestroy()
    {
        MessageController.SendMessage("CameraFocusDestroyed");
    }
}
