/*
 * Hosts a settings submenu whose cancel input leaves only when no child IBlocksNavigationModule
 * reports a block. Blockers are gathered once in Awake and polled every Update while Active; the
 * same result turns the Back input prompt on or off, and a blocked cancel plays the invalid sound
 * instead.
 */
using System.Linq;
using UnityEngine;

public class SettingSubMenuModule : Module
{
    private CanvasGroup _canvasGroup;
    private IBlocksNavigationModule[] blockers;
    public InputKeyModule InputPrompts;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        // Gathered once, so only child blockers found at Awake are polled later.
        blockers = GetComponentsInChildren<IBlocksNavigationModule>();
    }

    private void Update()
    {
        if (!Active) return;
        bool noBlockers = !blockers.Any(b => b.ShouldBlockNavigation());
        InputPrompts[InputKeyEntryData.InputType.Back].InputActive = noBlockers;

        if (InputController.GetCancelInput())
        {
            if (noBlockers)
            {
                Leave();
            }
            else
            {
                AudioHelper.PlaySfx(Sfx.UiInvalid);
            }
        }
    }

    public void SetVisibility(bool visable)
    {
        Active = visable;
        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = visable ? 1 : 0;
            _canvasGroup.blocksRaycasts = visable;
            _canvasGroup.interactable = visable;
        }

        // Passing true includes inactive children, so hidden child modules also receive the Active
        // flag.
        foreach (Module module in GetComponentsInChildren<Module>(true))
        {
            module.Active = visable;
        }
    }

    private void Leave()
    {
        // SendMessageUpwards reaches SettingsCanvas.LeaveSubMenu on an ancestor, which returns its
        // state machine to Root.
        SendMessageUpwards("LeaveSubMenu");
    }
}
