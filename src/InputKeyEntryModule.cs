/*
 * One on-screen input prompt that fires when its bound input is detected or when it is clicked,
 * reporting its InputKeyEntryData to ancestors through SendMessageUpwards. Init fills the labels
 * and picks a gamepad or keyboard icon depending on whether a gamepad is detected. On each active
 * frame, Update highlights the entry while it is hovered or its input is held, dims it while input
 * is disabled, and fires once per press.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputKeyEntryModule : Module, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private bool _InputActive = true;

    public bool InputActive
    {
        get => _InputActive;
        set { _InputActive = value; }
    }

    private bool _MouseHovering;
    private bool _InputKeyPressed;
    private CanvasGroup _canvasGroup;

    public InputKeyEntryData InputKeyData;
    private Animator _Animator;
    private const string SelectedAnimationParam = "Selected";
    public Func<bool> InputDetection;
    
    public Text Label;
    public Text PostLabel;
    public Image Icon;
    public Text IconLabel;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _Animator = GetComponent<Animator>();
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        // Re-applies the stored data on activation so the icon matches the currently detected
        // device; a null entry leaves the labels as they are.
        Init(InputKeyData);
    }

    public void Init(InputKeyEntryData inputKeyData)
    {
        if (inputKeyData == null)
        {
            return;
        }
        
        InputKeyData = inputKeyData;
        Label.text = InputKeyData.ButtonLabel;
        PostLabel.text = InputKeyData.PostButtonLabel;

        if (Singleton<InputController>.Instance.GamePadDetected())
        {
            Icon.gameObject.SetActive(true);
            Icon.sprite = InputKeyData.Current.Icon;
            // On a gamepad, the icon label shows only for the default binding; with a keyboard it
            // is always hidden.
            if (InputKeyData.IsDefault)
            {
                IconLabel.gameObject.SetActive(true);
                IconLabel.text = InputKeyData.IconLabel;
            }
            else
            {
                IconLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (InputKeyData.KeyBoardIcon != null)
            {
                Icon.gameObject.SetActive(true);
                Icon.sprite = InputKeyData.KeyBoardIcon;
                IconLabel.gameObject.SetActive(false);
            }
            else
            {
                Icon.gameObject.SetActive(false);
                IconLabel.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (!Active)
        {
            return;
        }
       
        var stateActive = InputActive && InputKeyData.InputDetected();
        UpdateSelectedState(_MouseHovering || stateActive);
        UpdateAlpha();

        // Edge detection: the first frame the input is detected fires the entry and latches the
        // flag, held frames do nothing, and releasing the input clears the latch for the next
        // press.
        if (stateActive && !_InputKeyPressed)
        {
            InputKeyInvoked();
            _InputKeyPressed = true;
        }
        else if (!stateActive)
        {
            _InputKeyPressed = false;
        }
    }

    private void UpdateSelectedState(bool value)
    {
        _Animator.SetBool(SelectedAnimationParam, value);
    }

    private void UpdateAlpha()
    {
        // Disabled entries stay visible at half opacity instead of disappearing.
        _canvasGroup.alpha = InputActive  ? 1 : 0.5f;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _MouseHovering = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _MouseHovering = false;
    }

    public void OnPointerClick(PointerEventData pointerEventData)
    {
        // Clicks fire regardless of InputActive, unlike detected input.
        InputKeyInvoked();
    }

    // Moved inputkey processing up the hierarchy
    // to the inputkey container which now handles input key invoked messages
    public void InputKeyInvoked()
    {
        // DontRequireReceiver lets the message go unanswered without an error when no ancestor
        // handles it.
        SendMessageUpwards("OnInputKeyInvoked", InputKeyData, SendMessageOptions.DontRequireReceiver);
    }
}
