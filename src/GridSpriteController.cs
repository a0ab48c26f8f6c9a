/*
 * Thin wrapper over a tk2dSprite and an optional tk2dSpriteAnimator on the same object. The grid
 * sprite helpers use it to change sprites, flip, show or hide, and play clips.
 */
using UnityEngine;

/// <summary>
/// Awake also runs in the editor, so the cached references and DefaultColor are set outside play
/// mode too.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(tk2dSprite))]
public class GridSpriteController : MonoBehaviour
{
    public tk2dSprite sprite;
    public tk2dSpriteAnimator spriteAnimator;
    public Color DefaultColor;

    private void Awake()
    {
        this.sprite = this.GetComponent<tk2dSprite>();
        // Captures the sprite's colour as it was at Awake.
        DefaultColor = sprite.color;

        // May be null, in which case PlayAnimation does nothing.
        this.spriteAnimator = this.GetComponent<tk2dSpriteAnimator>();     
    }

    public void SetVisible(bool visible)
    {
        // Deactivates the whole GameObject, so its other components and its children stop as well.
        this.gameObject.SetActive(visible);
    }

    public void SetSpriteDrawOrder(int value)
    {
    }
    public int GetDrawOrder()
    {
        return this.sprite.SortingOrder;
    }

    public bool SetSpriteByName(string name)
    {
        return this.sprite.SetSprite(name);
    }

    public bool SetSprite(tk2dSpriteCollectionData collection, string spriteName)
    {
        return this.sprite.SetSprite(collection, spriteName);
    }

    public bool SetSprite(string spriteName)
    {
        return this.sprite.SetSprite(spriteName);
    }
    public void FlipSprite(bool value)
    {
        this.sprite.FlipX = value;
    }

    public void PlayAnimation(string name)
    {
        if (this.spriteAnimator != null)
        {
            var clip = this.spriteAnimator.GetClipByName(name);
            // An unknown clip name is ignored and the current animation keeps playing.
            if (clip == null) return;

            this.spriteAnimator.Play(clip);
        }
    }
}
