/*
 * Each call flips On and switches the UI state to SETTINGS when On becomes true and to PLAYING
 * otherwise; On starts false, so the first call opens settings.
 */
using UnityEngine;

public class ToggleSettingsButton : MonoBehaviour
{
    public bool On = false;

    public void ToggleUpdated()
    {
        On = !On;
        if (On)
        {
            UiStateController.Instance.SetState(UiStateType.SETTINGS);
        }
        else
        {
            UiStateController.Instance.SetState(UiStateType.PLAYING);
        }

    }
}
