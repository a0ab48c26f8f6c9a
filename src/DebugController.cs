/*
 * Keyboard hotkeys for testing: moving between floors, healing, armor, potions, traps, zoom,
 * hiding the UI, credits and language selection. A separate block exports floor feedback or opens
 * the feedback window. In non-debug builds Awake turns the hotkeys off. The public callbacks
 * mostly send messages or change the master game state, so buttons can call them as well as keys.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class DebugController : Singleton<DebugController>
{
    public bool ShowUi = true;

    public bool DebugControls;
    public bool FloorFeedback;

    public List<DebugWorldCanvas> WorldCanvases = new List<DebugWorldCanvas>();

    /// <summary>
    /// In a build that is not a debug build, the UI is forced visible and the hotkeys are turned
    /// off, whatever the inspector says.
    /// </summary>
    private void Awake()
    {
        if (!Debug.isDebugBuild)
        {
            ShowUi = true;
            DebugControls = false;
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Nothing runs while the game is paused (timeScale 0) or when DebugControls is off, and the
    /// feedback keys stop with it.
    /// </summary>
    private void Update()
    {
        if (Time.timeScale == 0) return;
        if (!DebugControls) return;

        // One else-if chain, so at most one of these actions fires per frame and earlier checks
        // win. The Shift+digit checks, H and C use GetKey, so they repeat every frame while held;
        // the rest use GetKeyDown and fire once per press.
        if (ShiftHeldDown() && Input.GetKey("1"))
            NextFloor();
        else if (ShiftHeldDown() && Input.GetKey("2"))
            ResetFloor();
        else if (ShiftHeldDown() && Input.GetKey("3"))
            PrevFloor();

        else if (ControlHeldDown() && Input.GetKey("h"))
            RecoverPlayerHealth();
        else if (ControlHeldDown() && Input.GetKeyDown("t"))
            ToggleTraps();
        else if (ControlHeldDown() && Input.GetKeyDown("d"))
            DebugUiController.Instance.ToggleVisiblity();
        else if (ControlHeldDown() && Input.GetKeyDown("a"))
            GiveArmor();
        else if (Input.GetKeyDown("p"))
            GivePotion();

        else if (Input.GetKeyDown("=")) ZoomIn();
        else if (Input.GetKeyDown("-")) ZoomOut();
        else if (Input.GetKeyDown("0")) ResetZoom();

        else if (ControlHeldDown() && Input.GetKeyDown("u"))
        {
            // Hides the screen UI with canvas alpha and sets every registered world canvas to the
            // same visibility.
            ShowUi = !ShowUi;
            UiStateController.Instance.CanvasGroup.alpha = ShowUi ? 1 : 0;
            foreach (var item in WorldCanvases)
            {
                item.SetVisable(ShowUi);
            }
        }

        else if (Input.GetKeyDown("k"))
        {
            GameInfo.Player.SetVisable(!GameInfo.Player.IsVisable());
        }
        else if (Input.GetKey("c"))
            MasterGameStateController.Instance.ToggleCredits();
        else if (ControlHeldDown() && Input.GetKeyDown("l") && GameInfo.Player.CanMove())
            MasterGameStateController.Instance.StartLanguageSelection();

        // This block sits outside the chain above, so F can fire in the same frame as another
        // hotkey. Ctrl+F exports the averaged feedback; F alone opens the feedback window.
        if (FloorFeedback)
        {
            if (ControlHeldDown() && Input.GetKeyDown(KeyCode.F))
            {
                FeedbackExporter.Instance.ExportFeedback();
            }
            else if (Input.GetKeyDown(KeyCode.F)) 
            {
                MasterGameStateController.Instance.OpenFeedbackWindow();
            }
        }
    }

    public bool ControlHeldDown()
    {
        return Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl);
    }

    public bool ShiftHeldDown()
    {
        return Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift);
    }

    #region Button Callbacks

    public void ToggleHubFloorSelection()
    {
    }

    private void ZoomIn()
    {
        CameraZoom.ZoomIn();
    }

    private void ZoomOut()
    {
        CameraZoom.ZoomOut();
    }

    private void ResetZoom()
    {
        CameraZoom.ResetZoom();
    }

    /// <summary>
    /// Works only in the Playing state. It stops at floor 1 and below, then lowers the target index
    /// and enters FloorTransition.
    /// </summary>
    public void PrevFloor()
    {
        if (MasterGameStateController.Instance.StateMachine.State == MasterGameStateController.GameStates.Playing)
        {
            if (FloorController.Instance.CurrentFloor.Number <= 1)
            {
                return;
            }
            
            MasterGameStateController.Instance.FloorTransition.NextFloorIndex -= 1;
            MasterGameStateController.Instance.StateMachine.ChangeState(MasterGameStateController.GameStates
                .FloorTransition);
        }
    }

    public void ResetFloor()
    {
        MasterGameStateController.Instance.ResetFloor();
    }

    /// <summary>
    /// Same as PrevFloor but raises the index; this method checks no upper bound.
    /// </summary>
    public void NextFloor()
    {
        if (MasterGameStateController.Instance.StateMachine.State == MasterGameStateController.GameStates.Playing)
        {
            MasterGameStateController.Instance.FloorTransition.NextFloorIndex += 1;
            MasterGameStateController.Instance.StateMachine.ChangeState(MasterGameStateController.GameStates
                .FloorTransition);
        }
    }

    /// <summary>
    /// The message carries the player, an amount of 1 and this object as the sender.
    /// </summary>
    public void RecoverPlayerHealth()
    {
        MessageController.SendMessage("RecoverHealth",
            new object[] {GameInfo.Player, 1, gameObject});
    }

    /// <summary>
    /// Toggles every active Trap under the current floor.
    /// </summary>
    public void ToggleTraps()
    {
        foreach (var trap in FloorController.Instance.CurrentFloor.GetComponentsInChildren<Trap>())
        {
            trap.ToggleTrap();
        }
    }

    public void GiveArmor()
    {
        MessageController.SendMessage("GiveArmor", new object[] {GameInfo.Player, 1});
    }

    public void GivePotion()
    {
        MessageController.SendMessage("GivePotion", new object[] {"Leech"});
    }

    #endregion
}
