/*
 * Holds a single value: the slide duration for each grid tile.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SlideData" , menuName = "Data/Actor/Grid Slide Data") ]
public class GridSlideData : ScriptableObject
{
    public float DurationPerTile;
}
