/*
 * Perk withdrawal UI controller; adds nothing to its UiController base.
 */
using UnityEngine;

public class WithdrawlPerkUiController : UiController<WithdrawlPerkUiController>
{

}
