/*
 * Defines the animation interface that actor code calls for direction, visibility, scale, animator
 * parameters, tinting, blinking, playback speed and sockets. Every member except SetDirection is
 * an empty method or returns a neutral default, so a subclass overrides only what its rig supports
 * and callers can use any actor without type checks.
 */
using UnityEngine;

public abstract class ActorAnimationController : MonoBehaviour {
    /// <summary>
    /// SetDirection stores this so subclasses can read it; the base class itself never reads it.
    /// </summary>
    protected Direction m_Direction;

    public virtual void SetDirection(Direction direction)
    {
        m_Direction = direction;
    }

    public virtual void SetVisible(bool visable)
    {
    }


    public virtual void SetScale(float amount)
    {
    }

    public virtual float GetScale()
    {
        return 1;
    }


    public virtual void SetBool(string name, bool value)
    {
    }


    public virtual void SetTrigger(string name, bool allInstances = false)
    {
    }

    public virtual void ResetTrigger(string name)
    {
    }

    public virtual void SetFloat(string name, float value)
    {
    }


    public virtual void SetBaseColor(Color value)
    {
    }

    public virtual void SetColor(Color value)
    {
    }

    public virtual Color GetColor()
    {
        return Color.white;
    }

    public virtual void SetAlpha(float value)
    {
    }

    public virtual void ResetColor()
    {
    }

    public virtual void ResetAllTriggers()
    {
    }

    public virtual void Blink(Color blinkColor, int numberOfBlinks = 1)
    {
    }

    public virtual void SetPlaybackSpeed(float value)
    {
    }

    /// <summary>
    /// The base returns null for every name, so callers must handle a missing socket.
    /// </summary>
    public virtual AnimationSocket GetAnimationSocket(string name)
    {
        return null;
    }
}
