/*
 * Replaces the base trigger's single sound with a pick from Sounds, drawn through a FilteredRandom
 * built in Awake.
 */
using System.Collections.Generic;

public class ParticleSystemTriggerRandomSoundEffect : ParticleSystemTriggerSoundEffect
{
    public List<SoundEffectData> Sounds;

    private FilteredRandom<SoundEffectData> _RandSfx;

    protected override void Awake()
    {
        base.Awake();
        _RandSfx = new FilteredRandom<SoundEffectData>(Sounds, 3);
    }

    public override SoundEffectData GetSoundEffectData => _RandSfx.GetNextRandom();
}
