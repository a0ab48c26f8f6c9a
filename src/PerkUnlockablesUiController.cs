/*
 * Singleton panel controller for the perk unlockables screen, using the base fade behaviour
 * unchanged.
 */
using UnityEngine;

public class PerkUnlockablesUiController : UiController<PerkUnlockablesUiController>
{
}
