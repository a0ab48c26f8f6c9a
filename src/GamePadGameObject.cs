/*
 * Shows its CanvasGroup (alpha 1) when gamepad detection matches EnableOnGamePad and hides it
 * (alpha 0) otherwise, rechecking on Awake and on each module activation.
 */
using UnityEngine;

public class GamePadGameObject : Module
{
    public bool EnableOnGamePad = true;
    public CanvasGroup _CanvasGroup;

    private void Awake()
    {
        UpdateState();
    }

    protected override void OnActivated()
    {
        UpdateState();
    }

    private void UpdateState()
    {
        bool gamePadActive = Singleton<InputController>.Instance.GamePadDetected();
        bool enabled = EnableOnGamePad ? gamePadActive : !gamePadActive;

        _CanvasGroup.alpha = enabled ? 1 : 0;
    }
}
