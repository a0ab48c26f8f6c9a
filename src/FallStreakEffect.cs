/*
 * Singleton that toggles the plunge fall streak: Play raises the child emitters to their target
 * emission and starts the falling loop, and Stop cuts both. Awake calls Stop, so the effect begins
 * off.
 */
using UnityEngine;
using static ParticleEmissionControllerExtensions;

public class FallStreakEffect : Singleton<FallStreakEffect>
{
    private ParticleSystem m_ParticleSystemEffect;

    private AudioSource _PlungeFalling;


    private void Awake()
    {
        m_ParticleSystemEffect = GetComponent<ParticleSystem>();
        Stop();
    }

    public void Play()
    {
        gameObject.SetToTargetEmission();
        SetPlungingLoopSfx(true);
    }

    public void Stop()
    {
        gameObject.StopEmission();
        SetPlungingLoopSfx(false);
    }

    private void SetPlungingLoopSfx(bool active)
    {
        // Checking the stored loop source means repeated Play calls do not stack a second start
        // sound and loop, and repeated Stop calls do nothing.
        if (active && _PlungeFalling == null)
        {
            AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.PlungeStart);
            _PlungeFalling = AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.FallingLoop, true);
        }
        else if (!active && _PlungeFalling != null)
        {
            _PlungeFalling.Stop();
            _PlungeFalling.gameObject.Fizzle(0, 0, true);
            _PlungeFalling = null;
        }
    }
}
