/*
 * Fades the particles of the system on this object with the light: SetFade scales the alpha of
 * the start colour the system had when this component woke, so 0 hides new particles and 1 gives
 * them their own colour again.
 */
using UnityEngine;

public class ParticleColorFader : MonoBehaviour
{
    private ParticleSystem _ParticleSystem;
    private Color _OriginalColor;

    void Awake()
    {
        _ParticleSystem = GetComponent<ParticleSystem>();
        _OriginalColor = _ParticleSystem.main.startColor.color;
    }

    public void SetFade(float value)
    {
        var main = _ParticleSystem.main;
        main.startColor = new Color(_OriginalColor.r, _OriginalColor.g, _OriginalColor.b, _OriginalColor.a * value);
    }
}
