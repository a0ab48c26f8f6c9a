/*
 * Holds a coroutine while the player is plunging, and ends immediately when there is no player.
 */
using UnityEngine;

public class WaitUntilPlayerLanded : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            var player = GameInfo.Player;

            if (player == null)
                return false;

            // While plunging return true
            return player.IsPlunging();
        }
    }
}
