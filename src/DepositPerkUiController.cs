/*
 * Perk deposit UI controller; adds nothing to its UiController base.
 */
using UnityEngine;

public class DepositPerkUiController: UiController<DepositPerkUiController>
{

}
