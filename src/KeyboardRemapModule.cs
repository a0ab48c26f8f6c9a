/*
 * Lets the player rebind the four diagonal movement keys. Clicking a direction button starts a
 * coroutine that highlights that button, marks its mapping as pending and waits; OnGUI then takes
 * the next key event, assigns it unless it is blacklisted, and unbinds any other direction that
 * already held that key, showing a message naming it. The pending mapping and the keysUnbound flag
 * feed ShouldBlockNavigation, so the enclosing submenu refuses to close while a binding is
 * incomplete. Bindings are saved only once every direction has a key again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using input.remapping;
using localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements IBlocksNavigationModule so SettingSubMenuModule can poll ShouldBlockNavigation before
/// letting cancel leave the submenu.
/// </summary>
public class KeyboardRemapModule : Module, IBlocksNavigationModule
{
    public Button UpLeftButton;
    public Button UpRightButton;
    public Button DownRightButton;
    public Button DownLeftButton;
    public Button DefaultsButton;
    public Text MessageText;
    /// <summary>
    /// Localization ids resolved through PlungeTextController; the cannot-bind text is used as a
    /// format string whose first placeholder receives the rejected key's name.
    /// </summary>
    public string CannotBindTextId;
    /// <summary>
    /// Each unbound text is shown when that direction loses its key to another direction.
    /// </summary>
    public string UpLeftKeyUnboundTextId;
    public string UpRightKeyUnboundTextId;
    public string DownLeftKeyUnboundTextId;
    public string DownRightKeyUnboundTextId;

    /// <summary>
    /// Latest Event.current seen by OnGUI; WaitForValidKey polls it to know when a key was pressed.
    /// </summary>
    private Event keyEvent;
    /// <summary>
    /// Mapping waiting for a key; non-null means a capture is in progress, and OnGUI clears it
    /// after handling one key event.
    /// </summary>
    private InputRemap _PendingRemap;
    private KeyCode prevKeyCode = KeyCode.None;
    /// <summary>
    /// Set when a capture starts and kept true after a key press that leaves some direction without
    /// a key; blocks navigation and suppresses saving.
    /// </summary>
    private bool keysUnbound = false;

    public void Start()
    {
        UpLeftButton.onClick.AddListener(() =>
        {
            StartAssignment(InputType.move_key_Upleft, UpLeftButton);
        });

        UpRightButton.onClick.AddListener(() =>
        {
            StartAssignment(InputType.move_key_UpRight, UpRightButton);
        });

        DownRightButton.onClick.AddListener(() =>
        {
            StartAssignment(InputType.move_key_DownRight, DownRightButton);
        });

        DownLeftButton.onClick.AddListener(() =>
        {
            StartAssignment(InputType.move_key_DownLeft, DownLeftButton);
        });

        DefaultsButton.onClick.AddListener(RestoreDefaults);
    }

    public bool ShouldBlockNavigation()
    {
        return _PendingRemap != null || keysUnbound;
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        ClearMessageText();
        UpdateText();
    }

    /// <summary>
    /// Refreshes all four button labels from the controller's current mappings.
    /// </summary>
    private void UpdateText()
    {
        UpdateText(UpLeftButton.GetComponentInChildren<Text>(), InputType.move_key_Upleft);
        UpdateText(UpRightButton.GetComponentInChildren<Text>(), InputType.move_key_UpRight);
        UpdateText(DownRightButton.GetComponentInChildren<Text>(), InputType.move_key_DownRight);
        UpdateText(DownLeftButton.GetComponentInChildren<Text>(), InputType.move_key_DownLeft);
    }

    /// <summary>
    /// Besides resetting bindings, clears the pending mapping and keysUnbound, and turns off
    /// "Selected" on every child animator so no button stays highlighted, then persists the
    /// defaults.
    /// </summary>
    private void RestoreDefaults()
    {
        AudioHelper.PlaySfx(Sfx.UiAccept);
        InputRemapController.Instance.RestoreDefaults();
        UpdateText();
        ClearMessageText();
        StopCoroutine("WaitForAssignment");
        _PendingRemap = null;
        keysUnbound = false;
        foreach (var anim in GetComponentsInChildren<Animator>())
        {
            anim.SetBool("Selected", false);
        }
        InputRemapController.Instance.SaveBindings();
    }

    private void ClearMessageText()
    {
        SetMessageText(String.Empty);
    }

    private void SetMessageText(string text)
    {
        MessageText.text = text;
    }

    /// <summary>
    /// Leaves the label unchanged when the controller returns no mapping for the type.
    /// </summary>
    private void UpdateText(Text text, InputType inputType)
    {
        InputRemap mapping = InputRemapController.Instance[inputType];
        if (mapping != null)
        {
            text.text = mapping.ToString();
        }
    }

    /// <summary>
    /// Clicks are ignored while another mapping is pending, so only one capture runs at a time; the
    /// blank label marks the button as waiting for a key.
    /// </summary>
    private void StartAssignment(InputType inputType, Button button)
    {
        ClearMessageText();
        if (_PendingRemap == null)
        {
            button.GetComponentInChildren<Text>().text = "";
            StartCoroutine(WaitForAssignment(inputType, button));
        }
    }

    /// <summary>
    /// Runs the visual side of one capture; the key itself is applied in OnGUI, which also clears
    /// _PendingRemap, so this coroutine only waits, then plays the accept sound, unhighlights and
    /// refreshes its own label.
    /// </summary>
    IEnumerator WaitForAssignment(InputType inputType, Button button)
    {
        keysUnbound = true;
        AudioHelper.PlaySfx(Sfx.UiClick);
        Animator animator = button.GetComponentInChildren<Animator>();
        animator.SetBool("Selected", true);
        _PendingRemap = InputRemapController.Instance[inputType];

        yield return WaitForValidKey();
        AudioHelper.PlaySfx(Sfx.UiAccept);
        animator.SetBool("Selected", false);
        UpdateText(button.GetComponentInChildren<Text>(), inputType);
    }

    /// <summary>
    /// Only checks that some key event arrived, not which key; validity is decided in OnGUI.
    /// </summary>
    IEnumerator WaitForValidKey()
    {
        while (!keyEvent.isKey)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Unity may call OnGUI several times a frame for different events; the isKey test limits
    /// handling to keyboard events, and clearing _PendingRemap stops later key events from
    /// rebinding again.
    /// </summary>
    private void OnGUI()
    {
        keyEvent = Event.current;

        if (keyEvent.isKey && _PendingRemap != null)
        {
            // A blacklisted key leaves the pending mapping with its previous key and shows the
            // cannot-bind message.
            if (InputRemapController.Instance.InBlackList(keyEvent.keyCode))
            {
                SetMessageText(String.Format(PlungeTextController.Instance.GetOther(CannotBindTextId).text, keyEvent.keyCode.ToString()));
            }
            else
            {
                _PendingRemap.SetKey(keyEvent.keyCode);
            }
            // Must run while _PendingRemap is still set, so the check skips the mapping just
            // assigned; otherwise it would match its own new key and unbind itself. Example:
            // UpLeft pending, Q pressed while DownRight holds Q, so UpLeft gets Q, DownRight is
            // unbound and keysUnbound becomes true.
            keysUnbound = CheckForOverridingOtherKeys(keyEvent.keyCode);
            _PendingRemap = null;
            // With nothing pending, KeyCode.None matches a direction that an earlier binding left unbound.
            keysUnbound = keysUnbound || CheckForOverridingOtherKeys(KeyCode.None);
            // With a direction left empty, nothing is saved and navigation stays blocked until the
            // player binds that direction.
            if (!keysUnbound)
            {
                InputRemapController.Instance.SaveBindings();
            }
            UpdateText();
        }
    }

    /// <summary>
    /// With nothing pending all four directions are checked; otherwise the pending direction's own
    /// mapping is skipped. The || chains stop at the first match, so each call unbinds at most one
    /// mapping, checked in the order UpLeft, UpRight, DownRight, DownLeft. A pending type outside
    /// the four cases returns false.
    /// </summary>
    private bool CheckForOverridingOtherKeys(KeyCode keyCode)
    {
        if (_PendingRemap == null)
        {
            return CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_Upleft], keyCode) ||
                CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_UpRight], keyCode) ||
                CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownRight], keyCode) ||
                CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownLeft], keyCode);
        }

        switch (_PendingRemap.InputType)
        {
            case InputType.move_key_Upleft:
                if (CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_UpRight], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownRight], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownLeft], keyCode))
                    return true;
                break;
            case InputType.move_key_UpRight:
                if (CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_Upleft], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownRight], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownLeft], keyCode))
                    return true;
                break;
            case InputType.move_key_DownRight:
                if (CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_Upleft], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_UpRight], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownLeft], keyCode))
                    return true;
                break;
            case InputType.move_key_DownLeft:
                if (CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_Upleft], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_UpRight], keyCode) ||
                    CheckForOverridingInputRemap(InputRemapController.Instance[InputType.move_key_DownRight], keyCode))
                    return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Matching has side effects: it sets the direction-specific message, overwriting any earlier
    /// one, and unbinds the matched mapping before returning true.
    /// </summary>
    private bool CheckForOverridingInputRemap(InputRemap mapping, KeyCode keyCode)
    {
        if (mapping.KeyCode == keyCode)
        {
            switch (mapping.InputType)
            {
                case InputType.move_key_Upleft:
                    SetMessageText(PlungeTextController.Instance.GetOther(UpLeftKeyUnboundTextId).text);
                    break;
                case InputType.move_key_UpRight:
                    SetMessageText(PlungeTextController.Instance.GetOther(UpRightKeyUnboundTextId).text);
                    break;
                case InputType.move_key_DownRight:
                    SetMessageText(PlungeTextController.Instance.GetOther(DownRightKeyUnboundTextId).text);
                    break;
                case InputType.move_key_DownLeft:
                    SetMessageText(PlungeTextController.Instance.GetOther(DownLeftKeyUnboundTextId).text);
                    break;
            }
            mapping.Unbind();
            return true;
        }
        return false;
    }
}
