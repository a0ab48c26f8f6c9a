/*
 * Runs the settings panel through a three-state machine, Root, ConfirmExit and Controls, whose
 * Enter and Exit methods MonsterLove StateMachine finds by name. Both the Confirm input key and
 * pointer clicks route into Confirm, which compares the element against the known buttons; Cancel
 * backs out of the exit popup or pops the game state. Volume sliders write straight to
 * AudioController, and optional debug buttons toggle camera style, debug UI and boss checkpoints,
 * refreshing their labels after each toggle. Erase-data uses its own popup wired to plain Button
 * listeners.
 */
using System.Collections;
using DG.Tweening;
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsCanvas : Module
{
    private StateMachine<State> _StateCtrl;
    private CanvasGroup _CanvasGroup;
    public InputKeyModule InputPrompt;
    public SelectableElement ExitGameButton;
    public SelectableElement ReturnToHubworldButton;
    public SelectableElement CloseButton;
    [Header("Audio")]
    public Slider MusicVolumeSlider;
    public Slider SfxVolumeSlider;
    [Header("Debug")]
    public Button CameraStyleButton;
    public Button DebugUiButton;
    public Button BossCheckpointToggleButton;
    [Header("Exit Game")]
    public CanvasGroup ExitGameConfirmationPopup;
    public SelectableElement ExitGameConfirmation_ProccedButton;
    public SelectableElement ExitGameConfirmation_CancelButton;
    [Header("Controls")]
    public SelectableElement ControlsButton;
    public SettingSubMenuModule ControlsSubMenu;

    [Header("EraseData")]
    public GameObject EraseDataConfirmationPopup;
    public Button PromptEraseDataButton;
    public Button ConfirmEraseDataButton;
    public Button CancelEraseDataButton;

    [Header("Language")]
	public SelectableElement ChangeLanguageButton;

    /// <summary>
    /// Confirm and cancel input are ignored for this many seconds after Root is entered;
    /// WaitForSecondsRealtime keeps the delay running even while Time.timeScale is zero.
    /// </summary>
    private float _InputCooldown = 0.05f;
    private bool _DisableConfirmInput = false;


    IEnumerator InitialConfirmInputDelay()
    {
        _DisableConfirmInput = true;
        yield return new WaitForSecondsRealtime(_InputCooldown);
        _DisableConfirmInput = false;
    }

    public void Start()
    {
        // Hidden at start; ConfirmExit_Enter shows it.
        ExitGameConfirmationPopup.gameObject.SetActive(false);
        _StateCtrl = StateMachine<State>.Initialize(this);
        _CanvasGroup = GetComponent<CanvasGroup>();

        MusicVolumeSlider.onValueChanged.AddListener(MusicVolumeSliderValueChanged);
        SfxVolumeSlider.onValueChanged.AddListener(SfxVolumeSliderValueChanged);

        // The debug buttons may be left unassigned, so their labels and listeners are set up only
        // when present.
        if(CameraStyleButton != null)
        {
            UpdateCameraStyleButton();
            CameraStyleButton.onClick.AddListener(ToggleCameraStyle);
        }

        if(DebugUiButton != null)
        {
            UpdateDebugUiButtonText();
            DebugUiButton.onClick.AddListener(ToggleDebugUi);
        }

		if (BossCheckpointToggleButton != null)
		{
			UpdateBossCheckpointButtonText();
			BossCheckpointToggleButton.onClick.AddListener(ToggleBossCheckpoint);
		}

        PromptEraseDataButton.onClick.AddListener(PromptEraseDataButtonClicked);
        ConfirmEraseDataButton.onClick.AddListener(ConfirmEraseDataButtonClicked);
        CancelEraseDataButton.onClick.AddListener(CancelEraseDataButtonClicked);

        // These run after the listeners are added, so a changed value fires them and writes the
        // same volume back to AudioController.
        SfxVolumeSlider.value = AudioController.Instance.MasterSfxVolume;
        MusicVolumeSlider.value = AudioController.Instance.MasterMusicVolume;
    }

    protected override void OnActivated()
    {
        // Each activation starts at Root, which also restarts the confirm-input delay.
        _StateCtrl.ChangeState(State.Root);
        AudioHelper.PlaySfx(Sfx.UiOpenMenu);
        base.OnActivated();
        StartCoroutine(SelectFirst());
    }

    protected override void OnDeactivated()
    {
        AudioHelper.PlaySfx(Sfx.UiCloseMenu);
        base.OnDeactivated();
    }

    /// <summary>
    /// Waits until the end of the frame, then selects the first Selectable found in this hierarchy.
    /// </summary>
    IEnumerator SelectFirst()
    {
        yield return new WaitForEndOfFrame();
        GetComponentInChildren<Selectable>().Select();
    }

    private void MusicVolumeSliderValueChanged(float val)
    {
        AudioController.Instance.MasterMusicVolume = val;
    }

    private void SfxVolumeSliderValueChanged(float val)
    {
        AudioController.Instance.MasterSfxVolume = val;
    }

    private void PromptEraseDataButtonClicked()
    {
        EraseDataConfirmationPopup.SetActive(true);
    }

    private void ConfirmEraseDataButtonClicked()
    {
        ProgressController.Instance.ResetProgress();
        EraseDataConfirmationPopup.SetActive(false);
    }

    void ChangeLanguage()
	{
		MasterGameStateController.Instance.StartLanguageSelection();
	}

    private void CancelEraseDataButtonClicked()
    {
        EraseDataConfirmationPopup.SetActive(false);
    }

    /// <summary>
    /// Cycles Dynamic to Inspect, Inspect to Static, Static back to Dynamic; other styles are left
    /// unchanged.
    /// </summary>
    private void ToggleCameraStyle()
    {
        switch(CameraStateController.Instance.CurrerntPlayingCameraStyle)
        {
            case PlayingCameraStyle.Dynamic:
                CameraStateController.Instance.ChangePlayingCameraStyle(PlayingCameraStyle.Inspect);
                break;
            case PlayingCameraStyle.Static:
                CameraStateController.Instance.ChangePlayingCameraStyle(PlayingCameraStyle.Dynamic);
                break;
            case PlayingCameraStyle.Inspect:
                CameraStateController.Instance.ChangePlayingCameraStyle(PlayingCameraStyle.Static);
                break;
        }
        UpdateCameraStyleButton();
    }

    private void UpdateCameraStyleButton()
    {
        CameraStyleButton.GetComponentInChildren<Text>().text = CameraStateController.Instance.CurrerntPlayingCameraStyle.ToString();
    }

    private void ToggleDebugUi()
    {
        DebugUiController.Instance.ToggleVisiblity();
        UpdateDebugUiButtonText();
    }

    private void UpdateDebugUiButtonText()
    {
        DebugUiButton.GetComponentInChildren<Text>().text = DebugUiController.Instance.Active ? "ON" : "OFF";
    }

    private void ToggleBossCheckpoint()
    {
        ProgressController.Instance.EnableCheckpoints = !ProgressController.Instance.EnableCheckpoints;
        UpdateBossCheckpointButtonText();
    }

    private void UpdateBossCheckpointButtonText()
    {
        BossCheckpointToggleButton.GetComponentInChildren<Text>().text = ProgressController.Instance.EnableCheckpoints ? "ON" : "OFF";
    }

    /// <summary>
    /// The Select prompt shows only for buttons; sliders and null hide it, and any other Selectable
    /// leaves it as it was.
    /// </summary>
    public void OnElementSelected(Selectable selectable)
    {
        AudioHelper.PlaySfx(Sfx.UiClick);
        if (selectable == null || selectable is Slider)
        {
            InputPrompt[InputKeyEntryData.InputType.Select].InputActive = false;
        }
        else if (selectable is Button)
        {
            InputPrompt[InputKeyEntryData.InputType.Select].InputActive = true;
        }
    }

    public void OnInputKeyInvoked(InputKeyEntryData inputKey)
    {
        if (_DisableConfirmInput) return;

        switch (inputKey.InputKey)
        {
            case InputController.InputKeyType.Confirm:
                // Confirm acts on the EventSystem's current selection; objects without a
                // SelectableElement give null, which Confirm ignores.
                GameObject current = EventSystem.current.currentSelectedGameObject;
                if (current != null)
                {
                    Confirm(current.GetComponent<SelectableElement>());
                }
                break;
            case InputController.InputKeyType.Cancel:
                Cancel();
                break;
            default:
                break;
        }
    }

    public void OnPointerClickInput(SelectableElement selectable)
    {
        Confirm(selectable);
    }

    /// <summary>
    /// Elements are matched by reference against the assigned fields, first match winning;
    /// unmatched elements do nothing. The popup's cancel button goes through Cancel, which in
    /// ConfirmExit returns to Root.
    /// </summary>
    private void Confirm(SelectableElement element)
    {
        if (element == null) return;
        if (element == ExitGameButton)
        {
            _StateCtrl.ChangeState(State.ConfirmExit);
        }
        else if (element == ExitGameConfirmation_ProccedButton)
        {
            MasterGameStateController.Instance.ExitGame();
        }
        else if (element == ExitGameConfirmation_CancelButton)
        {
            Cancel();
        }
        else if(element == ReturnToHubworldButton)
        {
            MasterGameStateController.Instance.ReturnToHoldingBlocks();
        }
        else if (element == ControlsButton)
        {
            _StateCtrl.ChangeState(State.Controls);
        }
		else if (element == ChangeLanguageButton)
		{
			ChangeLanguage();
		}
        else if (element == CloseButton)
        {
            Leave();
        }
    }

    private void Cancel()
    {
        Debug.Log("Cancel invoked");
        // In Controls, cancel does nothing here; the submenu handles its own cancel and calls
        // LeaveSubMenu.
        switch (_StateCtrl.State)
        {
            case State.Root:
                Leave();
                break;
            case State.ConfirmExit:
                _StateCtrl.ChangeState(State.Root);
                break;
            default:
                break;
        }
    }

    private void Leave()
    {
        MasterGameStateController.Instance.PopState();
    }

    public void LeaveSubMenu()
    {
        _StateCtrl.ChangeState(State.Root);
    }


    /// <summary>
    /// The main canvas group takes clicks and raycasts only in Root; Root_Exit turns both off.
    /// </summary>
    private void Root_Enter()
    {
        _CanvasGroup.interactable = true;
        _CanvasGroup.blocksRaycasts = true;
        StartCoroutine(InitialConfirmInputDelay());
    }

    private void Root_Exit()
    {
        _CanvasGroup.interactable = false;
        _CanvasGroup.blocksRaycasts = false;
    }

    private void ConfirmExit_Enter()
    {
        ExitGameConfirmationPopup.gameObject.SetActive(true);
        ExitGameConfirmation_ProccedButton.Select();
    }

    private void ConfirmExit_Exit()
    {
        ExitGameConfirmationPopup.gameObject.SetActive(false);
        // Focus returns to the exit button that opened the popup.
        ExitGameButton.Select();
    }

    private void Controls_Enter()
    {
        ControlsSubMenu.gameObject.SetActive(true);
        AudioHelper.PlaySfx(Sfx.UiOpenMenu);
    }

    private void Controls_Exit()
    {
        AudioHelper.PlaySfx(Sfx.UiCloseMenu);
        ControlsSubMenu.gameObject.SetActive(false);
    }

    private enum State
    {
        Root,
        ConfirmExit,
        Controls,
    }
}
