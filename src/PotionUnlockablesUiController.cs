/*
 * Singleton panel controller for the potion unlockables screen, using the base fade behaviour.
 */
using UnityEngine;

public class PotionUnlockablesUiController : UiController<PotionUnlockablesUiController>
{

}
