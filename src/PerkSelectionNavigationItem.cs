/*
 * Navigation entry for one perk that fills its setter from the data and tells ancestor objects by
 * message when selected or clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PerkSelectionNavigationItem : NavigationBarItem<PerkData>
{
    public PerkUiSetter Setter;

    public override void Initialize(PerkData data, bool selectable = false)
    {
        base.Initialize(data, selectable);
        Setter.Init(data);
    }

    protected override void ElementSelected()
    {
        base.ElementSelected();
        AudioHelper.PlaySfx(Sfx.UiClick);
        
        // DontRequireReceiver keeps this from logging an error when no ancestor has the method.
        SendMessageUpwards("OnPerkSelected", Data, SendMessageOptions.DontRequireReceiver);
    }

    protected override void OnClicked()
    {
        SendMessageUpwards("ConfirmSelection", Data, SendMessageOptions.DontRequireReceiver);
    }
}
