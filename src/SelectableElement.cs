/*
 * A UI element that the EventSystem can select and the pointer can click. Selecting it remembers
 * it as the last selected element (SelectableElementReselector restores that selection), raises
 * OnSelected and tells its ancestors through OnElementSelected. A click tells them through
 * OnPointerClickInput, and the pointer entering it through OnElementMouseOver.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableElement : Module, ISelectHandler, IPointerClickHandler, IPointerEnterHandler
{
    public static SelectableElement _lastSelectedElement;

    public event Action<SelectableElement> OnSelected;

    public Selectable Selectable => GetComponent<Selectable>();

    public void Select()
    {
        EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void OnSelect(BaseEventData eventData)
    {
        _lastSelectedElement = this;
        ElementSelected();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClicked();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SendMessageUpwards("OnElementMouseOver", this, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void ElementSelected()
    {
        OnSelected?.Invoke(this);
        SendMessageUpwards("OnElementSelected", Selectable, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void OnClicked()
    {
        SendMessageUpwards("OnPointerClickInput", this, SendMessageOptions.DontRequireReceiver);
    }
}
