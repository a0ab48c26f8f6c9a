/*
 * Plays one-shot or looping sound effects on a new GameObject with its own AudioSource, scaled by
 * the master SFX volume. A static table of last play times per clip name throttles repeats. Fade
 * helpers tween the source volume with DOTween, and FadeOut can destroy the object afterwards.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public static class AudioHelper {
  private const float MinTimeBetweenSfx = 0.03f;
  /// <summary>
  /// Shared by every caller; clips are keyed by name, so different clips with the same name
  /// throttle each other.
  /// </summary>
  private static Dictionary<string, float> RecentlyPlayed = new Dictionary<string, float>();

  public static AudioSource PlaySfx(this SoundEffectData data, bool looping = false, float volume = 1f,
                                    float pitch = 1f, bool force = false) {
    if (data.Clip != null) {
      return PlaySfx(data.Clip, data.Volume * volume, looping, pitch, force);
    }

    return null;
  }

  /// <summary>
  /// Starts silent and tweens up to the data's volume, scaled by the master SFX volume, over the given duration.
  /// </summary>
  public static AudioSource FadeIn(this SoundEffectData data, float duration = 1f, bool looping = false) {
    if (data.Clip != null) {
      var source = PlaySfx(data.Clip, 0, looping);
      source.DOFade(data.Volume * Singleton<AudioController>.Instance.MasterSfxVolume, duration);
      return source;
    }

    return null;
  }

  public static void FadeOut(this AudioSource audioSource, float duration, bool destroyAtEnd = true) {
    if (audioSource == null) {
      return;
    }

    var tweener = audioSource.DOFade(0, duration);
    if (destroyAtEnd) {
      tweener.OnComplete(() => {
        Object.Destroy(audioSource.gameObject);
      });
    }
  }

  /// <summary>
  /// Picks one entry at random and plays it with the extra volume factor.
  /// </summary>
  public static AudioSource PlaySfx(this List<SoundEffectData> collection, float volume = 1f, bool loop = false) {
    var sfx = collection.PickRandom();
    return sfx.PlaySfx(loop, volume);
  }

  public static AudioSource PlaySfx(AudioClip clip, float volumne, bool loop = false, float pitch = 1f,
                                    bool force = false) {
    var now = Time.time;

    if (!force && RecentlyPlayed.ContainsKey(clip.name)) {
      // Example: a clip played at 1.00 returns null for a call at 1.02, because 1.03 > 1.02, but
      // plays again at 1.04.
      if (RecentlyPlayed[clip.name] + MinTimeBetweenSfx > now) {
        return null;
      }
    }

    volumne *= Singleton<AudioController>.Instance.MasterSfxVolume;

    var card = new GameObject(clip.name);
    var source = card.AddComponent<AudioSource>();
    source.loop = loop;
    source.clip = clip;
    source.volume = volumne;
    source.pitch = pitch;
    source.Play();
    // Non-looping sources destroy themselves after one clip length; looping ones stay until
    // FadeOut or other code destroys them.
    if (!loop) {
      Object.Destroy(card, clip.length);
    }

    // Forced plays are recorded too, so they also hold back the next unforced play.
    RecentlyPlayed.AddOrUpdate(clip.name, now);

    return source;
  }

}
