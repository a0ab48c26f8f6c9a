/*
 * Holds the playing-screen UI controller's armor-shake settings and exposes the active canvas
 * group's PlayingUiCanvas, fetched anew on each access.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayingUiController: UiController<PlayingUiController>
{
    public PlayingUiCanvas PlayerUiCanvas { get { return ActiveCanvasGroup.GetComponent<PlayingUiCanvas>(); } }

    [Header("Armor")]
    public float ArmorShakeDuration;
    public float ArmorShakeStrength;
    public float ArmorShakeRandom;
    public int ArmorShakeVibro;
    public Ease ArmorShakeEase;
}
