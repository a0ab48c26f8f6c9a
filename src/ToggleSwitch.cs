/*
 * Forwards a toggle for its stored id to the floor's switch controller. Initialize must run first
 * to capture that controller.
 */
using UnityEngine;

public class ToggleSwitch : MonoBehaviour
{
    public string ToggleId;
    private FloorSwitchController m_SwitchCtrl;

    public void Initialize(FloorInfo floor, string toggleId)
    {
        ToggleId = toggleId;
        m_SwitchCtrl = floor.SwitchCtrl;
    }

    public void Toggle()
    {
        m_SwitchCtrl.ToggleSwitch(ToggleId);
    }
}
