/*
 * Draggable perk card showing a perk's title, image and description. Dragging asks the enclosing
 * PerkSelectionModule whether each step may go on and marks the card as its DragingTarget; on
 * release the module slides left or right, or the card snaps back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PerkSelectionEntryModule : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void PerkSelectedEventHandler(PerkData perk);

    public bool DragEnabled = false;
    
    private RectTransform _RectTransform;
	public Text PerkTitle;
	public Image PerkImage;
	public Text PerkDescription;

    public PerkData Perk;

    private Vector2 StartPosition;
    private Vector2 Offset;
    private PerkSelectionModule _ActivePerkSelectionModule;

    public PerkSelectionModule ActivePerkSelectionModule
    {
        get
        {
            // Found on first use and cached.
            if (_ActivePerkSelectionModule == null)
                _ActivePerkSelectionModule = GetComponentInParent<PerkSelectionModule>();
            return _ActivePerkSelectionModule;
        }

    }

    public event PerkSelectedEventHandler PerkSelectedEvent;

    private void Awake()
    {
        _RectTransform = GetComponent<RectTransform>();
    }

    public void Init(PerkData perk)
    {
        Perk = perk;

        PerkTitle.text = perk.PerkName;
        PerkImage.overrideSprite = perk.PerkImage;
        PerkDescription.text = perk.PerkDescription;
    }

    public void PerkSelected()
    {
        if (PerkSelectedEvent != null)
            PerkSelectedEvent(Perk);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!ActivePerkSelectionModule.CanStartDragCard(this))
            return;

        // Offset is the pointer less the card's position scaled down by the drag factor; e.g. card at
        // (0,0) and pointer at (100,50) give Offset (100,50).
        Offset = (eventData.position - _RectTransform.anchoredPosition / 2.7f);
        StartPosition = _RectTransform.anchoredPosition;
        ActivePerkSelectionModule.DragingTarget = this;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!ActivePerkSelectionModule.CanContinueToDragCard(this))
            return;

        // Continuing the example, pointer at (110,50) puts the card at (10,0) times 2.7, that is
        // (27,0).
        _RectTransform.anchoredPosition = (eventData.position - Offset) * 2.7f;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!ActivePerkSelectionModule.CanStopDraggingCard(this))
            return;

        float dif = _RectTransform.anchoredPosition.x;
        dif = StartPosition.x - dif;

        // Positive dif means the card moved left; e.g. start x 0, release x -150 and
        // SlideThreshold 100 give dif 150, so SlideLeft runs.
        if (dif > ActivePerkSelectionModule.SlideThreshold)
            ActivePerkSelectionModule.SlideLeft();
        else if (dif < -ActivePerkSelectionModule.SlideThreshold)
            ActivePerkSelectionModule.SlideRight();
        else
            _RectTransform.anchoredPosition = StartPosition;

        ActivePerkSelectionModule.DragingTarget = null;
    }
}
