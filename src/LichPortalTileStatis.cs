/*
 * When the player enters, runs the current Lich boss's BonkLichOnTheNoggin coroutine instead of a
 * floor teleport; the status is not removed, so each entry triggers it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class LichPortalTileStatis : FloorPortalTileStatus
{

	protected override void OnActorEnteredTile(IGridActor actor, TileBase tile)
    {
        if (!(actor is GridPlayerController))
            return;

        GameInfo.StartChildCoroutine(PortalTransitionSequence(actor));

	}

	private IEnumerator PortalTransitionSequence(IGridActor actor)
	{
        var boss = (LichBossController)BlockBossController.CurrentBoss;

        yield return boss.BonkLichOnTheNoggin();
	}
}
