/*
 * Plays one looping music track at a time, each on its own AudioSource. Play fades the current
 * track away and fades the new one in over the given time; a clip that is already playing keeps
 * playing. The current track's volume follows AudioController.MasterMusicVolume every frame, and
 * SetPlaybackSpeed sets its pitch (and that of the tracks that follow).
 */
using DG.Tweening;
using UnityEngine;

public class MusicController : Singleton<MusicController>
{
    private AudioSource _Current;
    /// <summary>
    /// 0 to 1: how far the current track has faded in.
    /// </summary>
    private float _CurrentFade;
    private Tween _FadeInTween;
    private float _PlaybackSpeed = 1;

    public void Play(AudioClip clip, float fadeTime)
    {
        if (_Current != null && _Current.clip == clip)
        {
            return;
        }

        FadeAwayCurrent(fadeTime);

        _Current = new GameObject("Music").AddComponent<AudioSource>();
        _Current.clip = clip;
        _Current.loop = true;
        _Current.pitch = _PlaybackSpeed;
        _Current.volume = 0;
        _Current.Play();

        _CurrentFade = 0;
        _FadeInTween = DOTween.To(() => _CurrentFade, x => _CurrentFade = x, 1, fadeTime);
    }

    /// <summary>
    /// Fades the current track out and destroys its source; the next Play starts a new one.
    /// </summary>
    public void FadeAwayCurrent(float fadeTime)
    {
        if (_Current == null)
        {
            return;
        }

        _FadeInTween.Kill();
        _Current.FadeOut(fadeTime);
        _Current = null;
    }

    public void SetPlaybackSpeed(float speed)
    {
        _PlaybackSpeed = speed;
        if (_Current != null)
        {
            _Current.pitch = speed;
        }
    }

    private void Update()
    {
        if (_Current != null)
        {
            _Current.volume = _CurrentFade * Singleton<AudioController>.Instance.MasterMusicVolume;
        }
    }
}
