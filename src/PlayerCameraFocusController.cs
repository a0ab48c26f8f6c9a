using UnityEngine;

/// <summary>
/// Utility Class to manage adding and removing PlayerCamera focus points
/// </summary>
[RequireComponent(typeof(GridPlayerController))]
public class PlayerCameraFocusController : MonoBehaviour
{
    private GridPlayerController m_Player;
    public CameraFocus[] CameraFocusNodes;
    #region Mono functions
    private void Awake()
    {
        m_Player = GetComponent<GridPlayerController>();
    }

    private void Update()
    {
    }
    #endregion
}
