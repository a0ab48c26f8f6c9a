/*
 * Plays the ScreenEffectData at the given index; an index at or past the array length is ignored.
 */
using UnityEngine;

public class ScreenEffectAnimationTriggers : MonoBehaviour
{
    public ScreenEffectData[] Effects;
    
    public void PlayScreenEffect(int index)
    {
        if (index >= Effects.Length)
        {
            return;
        }

        Effects[index].Play();
    }
}
