/*
 * A buff icon in the journal that, when selected through the event system, sends its buff to the
 * nearest enclosing journal frame for display.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JournalUiBuffIconModule : Module, ISelectHandler
{
    public Buff Buff;
    public Image IconImage;
    public void Init(Buff buff)
    {
        this.Buff = buff;
        IconImage.sprite = buff.Metadata.IconData.BuffIconSprite;
    }
    
    public void OnSelect(BaseEventData eventData)
    {
        GetComponentInParent<JournalFrameModule>().BuffElementSelected(Buff);
    }
}
