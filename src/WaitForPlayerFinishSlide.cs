/*
 * A coroutine wait that holds while the player is sliding and ends at once if there is no player.
 */
using UnityEngine;

public class WaitForPlayerFinishSlide : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            var player = GameInfo.Player;

            if (player == null)
                return false;

            return player.IsSlideing();
        }
    }
}
