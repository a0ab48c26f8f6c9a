/*
 * Arrow button that plays its "pressed" animation and runs a caller-supplied action when clicked
 * or when Press is called directly.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NavigationArrowButton : Module
{
    public Button Button;

    private Animator _AnimationController;

    private System.Action _OnActivationAction;

    // Start is called before the first frame update
    void Start()
    {
        _AnimationController = GetComponent<Animator>();
    }

    /// <summary>
    /// Each call adds one more listener, so a second Init makes a click run Press twice.
    /// </summary>
    public void Init(System.Action onActivateAction)
    {
        Button.onClick.AddListener(Press);
        _OnActivationAction = onActivateAction;
    }

    public void SetPosition(Vector2 position)
    {
        rectTransform.anchoredPosition = position;
    }

    public void Press()
    {
        _AnimationController.SetTrigger("pressed");
        _OnActivationAction.Invoke();
    }
}
