/*
 * One segment of a chunked health bar; its filled look is driven by the Animator's "healed" flag.
 */
using UnityEngine;

public class HealthBarChunk : Module
{
    public GameObject Fill;
    private Animator _Animator;

    private void Awake()
    {
        _Animator = GetComponent<Animator>();
    }

    public void SetHealed(bool healed)
    {
        _Animator.SetBool("healed", healed);
    }
}
