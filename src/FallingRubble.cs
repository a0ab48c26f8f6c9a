/*
 * Drops rubble onto a tile, then breaks the tile in the FallDown style and destroys the rubble
 * once the tween completes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FallingRubble : MonoBehaviour
{
    public GameObject Visual;

    public float FallingDuration;

    public float DurationOffset;

    public float StartHeight = 30;

    public Ease FallEase;

    public IEnumerator PerformFall(TileBase tile)
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.Tile_Breaking);
        transform.position =
            new Vector3(tile.StandPosition.x, tile.StandPosition.y + StartHeight, tile.StandPosition.z);
        // Jitter keeps pieces out of step: FallingDuration 1 with DurationOffset 0.2 gives a fall
        // of 0.8 to 1.2 seconds.
        float duration = FallingDuration + Random.Range(-DurationOffset, DurationOffset);
        yield return transform.DOMove(tile.StandPosition, duration).SetEase(FallEase).WaitForCompletion();
        tile.Break(TileBreakStyle.FallDown);
        Destroy(gameObject);
    }
}
