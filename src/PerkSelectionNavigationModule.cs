/*
 * Lists the store's selection pool; hovering an element makes it the EventSystem's selected
 * object, so mouse and keys share one selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PerkSelectionNavigationModule : NavigationBarModule<PerkSelectionNavigationItem, PerkData>
{
    protected override List<PerkData> GetNavigationItemData()
    {
        return PerkStore.Instance.PerkSelectionPool;
    }
    public void OnElementMouseOver(SelectableElement element)
    {
        EventSystem.current.SetSelectedGameObject(element.gameObject);
    }
}
