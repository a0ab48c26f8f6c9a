/*
 * Blinks a renderer by toggling it off and on, then removes itself. StartBlinkEffect adds the
 * component and sets its fields before Unity calls Start.
 */
using System.Collections;
using UnityEngine;

public class BlinkingSpriteEffect : MonoBehaviour
{
    public int NumberOfBlinks;
    public float Duration;
    private Renderer m_Renderer;    

    public static BlinkingSpriteEffect StartBlinkEffect(GameObject go, int numberOfBlinks, float duration)
    {
        BlinkingSpriteEffect effect = go.AddComponent<BlinkingSpriteEffect>();
        effect.NumberOfBlinks = numberOfBlinks;
        effect.Duration = duration;

        return effect;
    }
    
    void Start()
    {
        m_Renderer = GetComponentInChildren<Renderer>();

        StartCoroutine(BlinkEffect());
    }

    private IEnumerator BlinkEffect()
    {
        // Each blink's share of Duration is split in half: Duration 1 s with 5 blinks gives 0.1 s
        // off and 0.1 s on.
        float blinkToggleDuration = Duration / (NumberOfBlinks) / 2f;

        if (m_Renderer == null) yield break;
            
        // The do-while runs at least one blink and ends each blink with the renderer enabled.
        do
        {
            m_Renderer.enabled = false;
            yield return new WaitForSeconds(blinkToggleDuration);
            m_Renderer.enabled = true;
            yield return new WaitForSeconds(blinkToggleDuration);
            NumberOfBlinks--;
        } while (NumberOfBlinks>0);
        
        // Removes only this component, not the GameObject.
        Destroy(this);
    }
}
