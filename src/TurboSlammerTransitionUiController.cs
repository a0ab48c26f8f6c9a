/*
 * Declares a UiController singleton type that adds no behaviour of its own.
 */
using UnityEngine;

public class TurboSlammerTransitionUiController : UiController<TurboSlammerTransitionUiController>
{
}
