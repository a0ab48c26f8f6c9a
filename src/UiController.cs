/*
 * Base for singleton panel controllers that have a landscape and a portrait canvas group. The
 * active group is chosen by the main camera's aspect each time it is read. SetVisable records
 * Active, fades the active group with DOTween, switches every GraphicRaycaster under the
 * controller and sets Active on each Module in that group, including inactive ones.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiController<T> : Singleton<T> where T : MonoBehaviour
{
    public bool Active;
    public bool StartHidden = true;
    public float FadeDuration = .5f;
    public CanvasGroup LandScapeCanvas;
    public CanvasGroup PortaitCanvas;

    public virtual void Awake()
    {
        // Both groups drop to zero alpha without a tween first, so the orientation not in use
        // never shows. StartHidden is then applied to the active group only.
        SetVisable(PortaitCanvas, false, true);
        SetVisable(LandScapeCanvas, false, true);
        SetVisable(!StartHidden, true);

        if (PortaitCanvas != null)
            PortaitCanvas.gameObject.SafeAddComponent<DisableGraphicRayTracerCursorDisable>();

        if (LandScapeCanvas != null)
            LandScapeCanvas.gameObject.SafeAddComponent<DisableGraphicRayTracerCursorDisable>();

        // The unused orientation is switched off entirely, because later calls only touch the
        // active group.
        if (InactiveCanvasGroup != null)
            InactiveCanvasGroup.gameObject.SetActive(false);
    }

    public void ToggleVisiblity()
    {
        SetVisable(!Active);
    }

    public CanvasGroup ActiveCanvasGroup
    {
        get { return IsLandscape ? LandScapeCanvas : PortaitCanvas; }
    }

    public CanvasGroup InactiveCanvasGroup
    {
        get { return !IsLandscape ? LandScapeCanvas : PortaitCanvas; }
    }

    public bool IsLandscape
    {
        // A view wider than tall counts as landscape. A square view, with aspect 1, counts as
        // portrait.
        get { return Camera.main.aspect > 1; }
    }

    public Canvas Canvas
    {
        get { return ActiveCanvasGroup.GetComponent<Canvas>(); }
    }

    public void SetVisable(bool visable, bool skipAnimation = false)
    {
        Active = visable;
        SetVisable(ActiveCanvasGroup, visable, skipAnimation);

        foreach (var graphicRaycaster in GetComponentsInChildren<GraphicRaycaster>())
            graphicRaycaster.enabled = visable;

        foreach (var module in ActiveCanvasGroup.GetComponentsInChildren<Module>(true))
            module.Active = visable;
    }

    private Coroutine _transitionCoroutine;

    void SetVisable(CanvasGroup canvasGroup, bool visable, bool skipAnimation = false)
    {
        if (canvasGroup == null)
            return;

        // Only one fade coroutine is tracked. If a show follows a hide quickly, the hide coroutine
        // is stopped before it reaches its SetActive(false) step.
        if (_transitionCoroutine != null)
            StopCoroutine(_transitionCoroutine);

        if (skipAnimation)
        {
            canvasGroup.alpha = visable ? 1 : 0;
        }
        else
        {
            if (visable == false)
                _transitionCoroutine = StartCoroutine(TransitionAway(canvasGroup));
            else
                _transitionCoroutine = StartCoroutine(TransitionIn(canvasGroup));
        }

        // The input flags change at once, so a panel that is fading out stops taking clicks before
        // it is fully gone.
        canvasGroup.blocksRaycasts = visable;
        canvasGroup.interactable = visable;
    }

    public virtual IEnumerator TransitionAway(CanvasGroup canvasGroup)
    {
        yield return canvasGroup.DOFade(0, FadeDuration).WaitForCompletion();
        canvasGroup.gameObject.SetActive(false);
    }

    public virtual IEnumerator TransitionIn(CanvasGroup canvasGroup)
    {
        // The object is activated before the fade starts so that the fade can be seen.
        canvasGroup.gameObject.SetActive(true);
        yield return canvasGroup.DOFade(1, FadeDuration).WaitForCompletion();
    }
}
