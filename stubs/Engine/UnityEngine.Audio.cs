// Stand-in for Unity's audio (AudioSource, AudioClip): sources hold their clip, volume, pitch,
// loop and playing flag; nothing is heard. Written from the game's callers.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a blank placeholder clip lasts 0 unless the scene sets it.
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
