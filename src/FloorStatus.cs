using UnityEngine;

public abstract class FloorStatus : MonoBehaviour
{
    private void Start()
    {
        StartStatusEffect();
    }

    private void OnEnable()
    {
        StartStatusEffect();
    }

    private void OnDisable()
    {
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
