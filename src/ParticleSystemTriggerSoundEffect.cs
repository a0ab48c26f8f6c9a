/*
 * Plays a sound each time the particle effect on this object is switched on. Subclasses choose
 * another sound by overriding GetSoundEffectData, and set themselves up in Awake.
 */
using UnityEngine;

public class ParticleSystemTriggerSoundEffect : MonoBehaviour
{
    public SoundEffectData Sfx;

    public virtual SoundEffectData GetSoundEffectData => Sfx;

    protected virtual void Awake()
    {
    }

    void OnEnable()
    {
        AudioHelper.PlaySfx(GetSoundEffectData);
    }
}
