/*
 * Runs a three-slot perk carousel in which slot 1 is the centre and its card is the one chosen on
 * confirm. Activation enters Selecting, which rebuilds one card per slot from the first three
 * perks in the store's pool. Left/right input or clicking a side card rotates the cards one slot.
 * Confirming, by button or input, enters Selected, which plays an effect, reports the centre perk
 * to the perk selection UI controller and returns to Inactive, resetting the animator.
 */
using DG.Tweening;
using MonsterLove.StateMachine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PerkSelectionModule : Module
{
    public Transform PerkDrawerTransform;
    public GameObject PerkSeletionTemplatePrefab;     
    public Transform[] PerkSelectionTransforms;
    public Button SelectionButton;
    /// <summary>
    /// Seconds each card takes to tween into a new slot; this is also the input lockout set after
    /// every slide.
    /// </summary>
    public float SlideDuration = .2f;
    public float SlideThreshold = 25;
    public float SelectionEffectWaitTime = 1f;
    /// <summary>
    /// Counts down in Update; while it is positive, confirm and left/right input are ignored so a
    /// slide can finish.
    /// </summary>
    private float _InputCooldownTime;
    private Animator _AnimationCtrl;
    public PerkSelectionEntryModule DragingTarget;

    enum States
    {
        Inactive,
        Selecting,
        Selected,
    }

    StateMachine<States> _StateMachine;

    void Start ()
    {
        _AnimationCtrl = GetComponent<Animator>();
        _StateMachine = StateMachine<States>.Initialize(this);

        SelectionButton.onClick.AddListener(() => SelectionButtonPressed());
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        AudioHelper.PlaySfx(Sfx.UiOpenMenu);
        _StateMachine.ChangeState(States.Selecting);
    }

    protected override void OnDeactivated()
    {
        AudioHelper.PlaySfx(Sfx.UiCloseMenu);
        base.OnDeactivated();
    }

    /// <summary>
    /// A drag may start only when no card is already being dragged and the card is the one in the
    /// centre slot.
    /// </summary>
    public bool CanStartDragCard(PerkSelectionEntryModule card)
    {
        if (DragingTarget != null)
        {
            return false;
        }
        PerkSelectionEntryModule target = PerkSelectionTransforms[1].GetComponentInChildren<PerkSelectionEntryModule>();
        if (card != target)
        {
            return false;
        }
        return true;
    }

    public bool CanContinueToDragCard(PerkSelectionEntryModule card)
    {
        return DragingTarget == card;
    }

    public bool CanStopDraggingCard(PerkSelectionEntryModule card)
    {
        return DragingTarget == card;
    }

    void SelectionButtonPressed()
    {
        _StateMachine.ChangeState(States.Selected);
    }

    public PerkSelectionEntryModule[] PerkSelectionEntries
    {
        get
        {
            return PerkDrawerTransform.GetComponentsInChildren<PerkSelectionEntryModule>();
        }
    }

    void CreateDrawer(PerkData perk, Transform parent)
    {
        GameObject perkGO = Instantiate(PerkSeletionTemplatePrefab);
        PerkSelectionEntryModule entry = perkGO.GetComponent<PerkSelectionEntryModule>();
        entry.Init(perk);
        // Clicking a side card rotates the carousel so that card lands in the centre: a card in
        // slot 0 slides right, one in slot 2 slides left, and the centre card does nothing.
        entry.PerkSelectedEvent += (PerkData p) =>
        {
            AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.UiClick);
            int index = Array.IndexOf(PerkSelectionTransforms, entry.transform.parent);
            if (index == 0)
            {
                SlideRight();
            }
            else if (index == 2)
            {
                SlideLeft();
            }
        };
        SlideCard(entry, parent);
    }

    void ClearDrawers()
    {
        foreach (PerkSelectionEntryModule perk in PerkSelectionEntries)
        {
            Destroy(perk.gameObject);
        }
    }

    void Update()
    {
        if (!Active)
        {
            return;
        }

        // Order matters: during the cooldown no input is read at all, and confirm wins over left
        // and right in the same frame.
        if (_InputCooldownTime > 0)
        {
            _InputCooldownTime -= Time.deltaTime;
        }
        else if (InputController.GetConfirmationInput())
            {
            SelectionButtonPressed();
            }
            else if (InputController.GetLeftInput())
            {
                SlideLeft();
            }
            else if (InputController.GetRightInput())
            {
                SlideRight();
            }
    }

    /// <summary>
    /// Rotates so each card moves one slot left, wrapping: left goes to right (2), centre to left
    /// (0), right to centre (1).
    /// </summary>
    public void SlideLeft()
    {
        PerkSelectionEntryModule left = PerkSelectionTransforms[0].GetComponentInChildren<PerkSelectionEntryModule>();
        PerkSelectionEntryModule center = PerkSelectionTransforms[1].GetComponentInChildren<PerkSelectionEntryModule>();
        PerkSelectionEntryModule right = PerkSelectionTransforms[2].GetComponentInChildren<PerkSelectionEntryModule>();

        SlideCard(left, PerkSelectionTransforms[2]);
        SlideCard(center, PerkSelectionTransforms[0]);
        SlideCard(right, PerkSelectionTransforms[1]);

        ResetHighlighted();
    }

    public void SlideRight()
    {
        PerkSelectionEntryModule left = PerkSelectionTransforms[0].GetComponentInChildren<PerkSelectionEntryModule>();
        PerkSelectionEntryModule center = PerkSelectionTransforms[1].GetComponentInChildren<PerkSelectionEntryModule>();
        PerkSelectionEntryModule right = PerkSelectionTransforms[2].GetComponentInChildren<PerkSelectionEntryModule>();

        SlideCard(left, PerkSelectionTransforms[1]);
        SlideCard(center, PerkSelectionTransforms[2]);
        SlideCard(right, PerkSelectionTransforms[0]);

        ResetHighlighted();
    }

    void SlideCard(PerkSelectionEntryModule perk, Transform to)
    {
        // Re-parenting keeps the card's world pose, so the tweens animate it from where it was
        // into the slot's position, rotation and scale.
        perk.transform.SetParent(to);

        perk.transform.DOMove(to.position, SlideDuration);
        perk.transform.DORotate(to.rotation.eulerAngles, SlideDuration);
        perk.transform.DOScale(to.transform.localScale, SlideDuration);

        _InputCooldownTime = SlideDuration;
    }

    void ResetHighlighted()
    {        
        // Runs after a slide, so this targets the card now centred, returning its animators to
        // their normal look.
        var animators = PerkSelectionTransforms[1].GetComponentsInChildren<Animator>();

        foreach (var animator in animators)
        {
            animator.SetTrigger("Normal");
        }
    }

    void Inactive_Enter()
    {
        _AnimationCtrl.SetTrigger("Reset");
    }

    void Selecting_Enter()
    {
        List<PerkData> perkList = Singleton<PerkStore>.Instance.PerkSelectionPool;

        ClearDrawers();

        // The pool must hold at least three perks; slot i gets perk i, and creating them also
        // starts the input cooldown.
        for (int i = 0; i < 3; i++)
        {
            CreateDrawer(perkList[i], PerkSelectionTransforms[i]);
        }
    }

    IEnumerator Selected_Enter ()
    {
        _AnimationCtrl.SetTrigger("Selected");

        // The centre card is read only after the wait, so the perk reported is whichever card sits
        // in slot 1 at that time.
        yield return new WaitForSeconds(SelectionEffectWaitTime);

        PerkSelectionEntryModule selected = PerkSelectionTransforms[1].GetComponentInChildren<PerkSelectionEntryModule>();
        Singleton<PerkSelectionUiController>.Instance.PerkSelected(selected.Perk);

        _StateMachine.ChangeState(States.Inactive);
    }
}
