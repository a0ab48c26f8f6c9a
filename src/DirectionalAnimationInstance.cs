/*
 * Wraps a Spine SkeletonAnimator that is driven by a Unity Animator, so game code can set animator
 * parameters, skins, tint, blink and fade without knowing which parameters exist. The parameter
 * setters first check the Animator's parameter list and ignore unknown names without error. Blink
 * and alpha both write into the one MaterialPropertyBlock created in Awake, so each
 * SetPropertyBlock call also reapplies the other's last values. Methods that use the block or the
 * animator expect Awake to have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using Animation = Spine.Animation;

[RequireComponent(typeof(SkeletonAnimator))]
public class DirectionalAnimationInstance : MonoBehaviour
{
    /// <summary>
    /// Listeners receive this instance and the name passed to TriggerAnimationEvent.
    /// </summary>
    public delegate void AnimationEventTriggeredEventHandler(DirectionalAnimationInstance instance, string name);

    private Animator animator;
    private MeshRenderer meshRenderer;
    private MaterialPropertyBlock block;
    private Coroutine blinkCoroutine;

    public List<Transform> Sockets;

    public AnimationEventTriggeredEventHandler OnAnimationEventTriggered;
    public SkeletonAnimator _SkeletonAnimator;
    /// <summary>
    /// Looks up the SkeletonAnimator lazily when the serialized field is empty; RequireComponent
    /// keeps one on this object.
    /// </summary>
    SkeletonAnimator SkeletonAnimator
    {
        get
        {
            if (_SkeletonAnimator == null)
            {
                _SkeletonAnimator = GetComponent<SkeletonAnimator>();
            }

            return _SkeletonAnimator;
        }
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        meshRenderer = GetComponent<MeshRenderer>();
        block = new MaterialPropertyBlock();
        meshRenderer.SetPropertyBlock(block);
    }

    public void TriggerAnimationEvent(string name)
    {
        if (OnAnimationEventTriggered != null)
        {
            OnAnimationEventTriggered.Invoke(this, name);
        }
    }

    public void SetTrigger(string name)
    {
        if (HasParameter(name))
        {
            animator.SetTrigger(name);
        }
    }

    public void ResetTrigger(string name)
    {
        if (HasParameter(name)) animator.ResetTrigger(name);
    }

    public void ResetAllTriggers()
    {
        foreach (var p in animator.parameters.Where(p => p.type == AnimatorControllerParameterType.Trigger))
        {
            ResetTrigger(p.name);
        }
    }

    public void SetColor(Color color)
    {
        if (SkeletonAnimator != null)
        {
            SkeletonAnimator.skeleton.SetColor(color);
        }
    }

    public void StartBlink(Color blinkColor, int numberOfBlinks = 1)
    {
        if (blinkCoroutine != null) StopCoroutine(blinkCoroutine);
        // A running blink is stopped first, so a new call restarts the sequence instead of running
        // alongside the old one.
        blinkCoroutine = StartCoroutine(BlinkRoutine(blinkColor, numberOfBlinks));
    }

    public void SetSkin(string name)
    {
        if (SkeletonAnimator != null)
        {
            SkeletonAnimator.skeleton.SetSkin(name);
            // Resets slots to the setup pose so the new skin's attachments show.
            SkeletonAnimator.skeleton.SetSlotsToSetupPose();
        }
    }

    /// <summary>
    /// Each blink takes three 0.03 s steps: white fill at full phase, then the blink colour, then
    /// fill off. Three blinks take about 0.27 s. A count of zero or less skips the loop and only
    /// resets the fill colour.
    /// </summary>
    public IEnumerator BlinkRoutine(Color blinkColor, int numberOfBlinks = 1)
    {
        int fillAlpha = Shader.PropertyToID("_FillPhase");
        int fillColor = Shader.PropertyToID("_FillColor");
        while (numberOfBlinks-- > 0)
        {
            block.SetFloat(fillAlpha, 1.0f);
            block.SetColor(fillColor, Color.white);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.03f);
            block.SetColor(fillColor, blinkColor);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.03f);
            block.SetFloat(fillAlpha, 0f);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.03f);
        }
        
        block.SetColor(fillColor, Color.white);
        meshRenderer.SetPropertyBlock(block);
    }

    public void SetAlpha(float value)
    {
        // Before Awake the block does not exist, so the call is ignored.
        if (block == null) return;
        // The value is opacity. It is clamped to 0..1 and stored inverted, so 0.25 writes an
        // _AlphaOverride of 0.75.
        value = Mathf.Clamp(value,0f,1f);
        int alphaOverrideProp = Shader.PropertyToID("_AlphaOverride");
        
        block.SetFloat(alphaOverrideProp, 1.0f - value);
        meshRenderer.SetPropertyBlock(block);
    }

    private bool HasParameter(string name)
    {
        if (animator == null) return false;
        // Names must match exactly, case included, and the parameter array is read on every call.
        return animator.parameters.Any(p => p.name == name);

    }

    public AnimationSocket GetAnimationSocket(string name)
    {
        // Searches all child sockets on every call and compares names without regard to case;
        // returns null when none matches.
        return GetComponentsInChildren<AnimationSocket>().FirstOrDefault(socket => socket.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    public void SetBool(string name, bool value)
    {
        if(HasParameter(name)) animator.SetBool(name, value);
    }

    public void SetFloat(string name, float value)
    {
        if (HasParameter(name))
        {
            animator.SetFloat(name, value);
        }
    }

    public void SetVisible(bool visible)
    {
        GetComponent<MeshRenderer>().enabled = visible;
        GetComponent<MeshRenderer>().sortingOrder = 0;  
    }

    public void SetPlaybackSpeed(float value)
    {
        // Scales playback of every Animator state; there is no null guard, so Awake must have run.
        this.animator.speed = value;
    }
}
