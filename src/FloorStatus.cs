/*
 * Runs StartStatusEffect when enabled and StopStatusEffect when disabled or destroyed. Unity calls
 * OnEnable before Start, so the flag keeps Start from starting the effect again. Destroying an
 * enabled component calls both OnDisable and OnDestroy, so stop overrides must tolerate a second
 * call.
 */
using UnityEngine;

public abstract class FloorStatus : MonoBehaviour
{
    private bool isEffectActive;

    private void Start()
    {
        if (!isEffectActive)
        {
            isEffectActive = true;
            StartStatusEffect();
        }
    }

    private void OnEnable()
    {
        isEffectActive = true;
        StartStatusEffect();
    }

    private void OnDisable()
    {
        isEffectActive = false;
        StopStatusEffect();
    }

    protected virtual void StartStatusEffect()
    {
    }

    protected virtual void StopStatusEffect()
    {
    }

    public void Remove()
    {
        Destroy(this);
    }

    public virtual void OnDestroy()
    {
        StopStatusEffect();
    }
}
