/*
 * Shows one acquired perk's image and, when the selectable component on the same object is
 * selected, hands that perk to the nearest enclosing journal frame, which fills in the detail
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectableElement))]
public class AcquiredPerkElement : MonoBehaviour
{
    private SelectableElement _SelectableElement;
    public Image Image;
    private PerkData _PerkData;

    void Start()
    {
        _SelectableElement = GetComponent<SelectableElement>();
        _SelectableElement.OnSelected += OnSelectableElementSelected;
    }

    public void SetPerk(PerkData perk)
    {
        _PerkData = perk;
        Image.sprite = perk.PerkImage;
    }

    public void OnSelectableElementSelected(SelectableElement element)
    {
        GetComponentInParent<JournalFrameModule>().PerkElementSelected(_PerkData);
    }
}
