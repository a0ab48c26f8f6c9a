/*
 * Holds the master volumes that the settings sliders set: AudioHelper scales every sound effect by
 * MasterSfxVolume when it starts, and MusicController scales the music by MasterMusicVolume. No
 * stat saves them, so they last for the session.
 */
public class AudioController : Singleton<AudioController>
{
    public float MasterSfxVolume = 1;

    public float MasterMusicVolume = 1;
}
