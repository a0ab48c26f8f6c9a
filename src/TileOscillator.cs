/*
 * Bobs a tile around its local starting position on a sine wave whose speed and height both scale
 * with Intensity; Add attaches and configures one, and destroying it returns the tile to the
 * start.
 */
using UnityEngine;

public class TileOscillator : MonoBehaviour
{
	public float MaxOffset = 1;

	public float Speed = 1;

	[Range(0, 1)]
	public float Intensity;

	public float timeingOffset;

	private Vector3 startingPosition;

	private Vector3 offset;

	public static TileOscillator Add(GameObject go, float intensity, float maxHeight, float speed, float timeingOffset)
	{
		TileOscillator tileOscillator = go.AddComponent<TileOscillator>();

		tileOscillator.Intensity = intensity;
		tileOscillator.MaxOffset = maxHeight;
		tileOscillator.Speed = speed;
		tileOscillator.timeingOffset = timeingOffset;

		return tileOscillator;
	}

	private void Start()
	{
		startingPosition = transform.localPosition;
	}

	private void Update()
	{
		// Example: MaxOffset 1 and Intensity 0.5 give a swing of ±0.5 at half of Speed's rate;
		// timeingOffset shifts the phase between tiles.
		offset.y = Mathf.Sin((Time.time * (Speed * Intensity)) + timeingOffset) * MaxOffset * Intensity;

		//Makes sure the tile returns to zero in its estranged state
		if (offset.sqrMagnitude > 0.001f)
		{
			transform.localPosition = startingPosition + offset;
		}
		else
		{
			transform.localPosition = startingPosition;
		}
	}

	private void OnDestroy()
	{
		transform.localPosition = startingPosition;
	}
}
