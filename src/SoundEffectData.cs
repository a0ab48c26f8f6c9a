/*
 * A serializable pairing of an audio clip with a volume that defaults to 1.
 */
using UnityEngine;

[System.Serializable]
public class SoundEffectData
{
    public AudioClip Clip;
    public float Volume = 1;
}
