/*
 * Repeatedly applies Break to TargetTile: RepearingBreak loops without an exit, waiting
 * TimeBetweenBreaks seconds between calls, so it runs until the coroutine is stopped or its owner
 * destroyed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakingTile : MonoBehaviour
{
    public float TimeBetweenBreaks = 0.2f;
    public TileBase TargetTile;

    private void Awake()
    {

    }

    public IEnumerator RepearingBreak()
    {
        while (true)
        {
            Break(TargetTile);
            yield return new WaitForSeconds(TimeBetweenBreaks);
        }
    }

    public void Break(TileBase tile)
    {
    }

    public static void BreakTile(TileBase tile)
    {
    }
}
