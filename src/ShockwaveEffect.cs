/*
 * Ripples a shockwave across a floor. Every tile within radius of its nearest epicenter bounces
 * after a delay of distance over ShockwaveSpeed. Its strength falls linearly to zero at the
 * radius, and the effect object destroys itself once the wave has crossed the radius plus twice the duration.
 */
using System.Collections;
using Assets.Scripts.Utilites;
using DG.Tweening;
using UnityEngine;

public class ShockwaveEffect : MonoBehaviour
{
    public float ShockwaveSpeed = 10;

    public Ease ShockWaveEaseType = Ease.OutQuint;

    public void Play(FloorInfo floor, IOccupiable[] epicenters, int radius, float strength, float duration)
    {
        foreach (TileBase tile in floor.Tiles)
        {
            float distance = DistanceFromClosest(tile, epicenters);
            if (distance < radius)
            {
                // Example: strength 2, radius 4 and a tile 1 away give intensity 2*(4-1)/4 = 1.5,
                // starting 0.1 s later at the default speed 10.
                float intensity = strength * (radius - distance) / (radius);
                StartCoroutine(TileBounce(distance / ShockwaveSpeed, tile, intensity, duration));
            }
        }

        Destroy(gameObject, radius / ShockwaveSpeed + duration * 2); // we want the outward motion to complete.
    }

    public IEnumerator TileBounce(float delay, TileBase tile, float intensity, float duration)
    {
        yield return new WaitForSeconds(delay);
        tile.Bounce(intensity, duration, ShockWaveEaseType);
    }

    private static float DistanceFromClosest(IOccupiable source, IOccupiable[] spaces)
    {
        float minDistanceFound = 100; //bummer to do this, but I dont want to make this functionality to IOccupable, or make ClosestTo an extension on IOccuopable, because it is only used here. 

        //Find the closest space.
        foreach (IOccupiable space in spaces)
        {
            // Null epicenters are skipped; if none remain, the tile counts as 100 away and only
            // bounces when the radius exceeds that.
            if (space != null)
            {
                float distance = source.GetDistance(space);
                if (distance < minDistanceFound)
                {
                    minDistanceFound = distance;
                }
            }
        }

        return minDistanceFound;
    }
}
