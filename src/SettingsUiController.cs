/*
 * Chooses the PC or console landscape canvas by runtime platform and deactivates the other before
 * the base controller's Awake runs; the paired UI state shows this controller's singleton on enter
 * and hides it on exit.
 */
using UnityEngine;

public class SettingsUiController : UiController<SettingsUiController>
{
    public CanvasGroup LandScapeCanvasPC;
    public CanvasGroup LandScapeCanvasConsole;

    public override void Awake()
    {
        // Only the Windows and macOS editor and player count as PC; every other platform uses the
        // console canvas.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            LandScapeCanvas = LandScapeCanvasPC;
            LandScapeCanvasConsole.gameObject.SetActive(false);
        }
        else
        {
            LandScapeCanvas = LandScapeCanvasConsole;
            LandScapeCanvasPC.gameObject.SetActive(false);

        }
        base.Awake();
    }
}

public class SettingsUiState : IUiState
{

    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<SettingsUiController>.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<SettingsUiController>.Instance.SetVisable(false);
    }
}
