/*
 * Registers each Focus with FocusController on Awake and removes it on destroy; the controller
 * sets its alpha every frame. Its grid space comes from an attached actor when there is one,
 * otherwise from a TileBase on the same object. Enemy entries recompute Important each frame from
 * whether they share a row or column with the player, and important entries stay fully opaque.
 * Other entries fade while GetObstructedFocus finds actors on the tile one row and one column
 * lower.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Color = UnityEngine.Color;

/// <summary>
/// This component is attached to everything that can potentially overlap the Focus object. It deals with manipulating visual elements to help players 
/// understand whats going on in the game.
/// </summary>
public class Focus : MonoBehaviour
{
    public bool Ignore;
    public bool Important;
    public tk2dBaseSprite Sprite;
    
    private IGridActor Actor;
    private IOccupiable _Space;

    public IOccupiable Space
    {
        get
        {
            // The actor's space is read on every access, so it follows the actor; the TileBase
            // fallback is looked up once and cached.
            if (Actor != null)
            {
                return Actor.DominateSpace;
            }

            if (_Space == null)
            {
                _Space = GetComponent<TileBase>();
            }

            return _Space;
        }
    }

    private SpineAnimationController _Animator;

    public SpineAnimationController Animator
    {
        get
        {
            if (_Animator == null)
            {
                _Animator = GetComponentInChildren<SpineAnimationController>();
            }

            return _Animator;
        }
    }


    void Awake()
    {
        Actor = GetComponent<ActorBase>();
        Singleton<FocusController>.Instance.Subscribe(this);
    }

    public void SetAlpha(float amount)
    {
        if (Sprite != null)
        {
            Color c = Sprite.color;
            c.a = amount;
            Sprite.color = c;
        }

        if (Animator != null)
        {
            Animator.SetAlpha(amount);
        }
    }

    /// <summary>
    /// True for the important entry itself or for any space sharing its row or column; false if
    /// either has no space.
    /// </summary>
    public bool InSameLaneAsImportant(Focus importantFocus)
    {
        //return true if no more calculations are needed
        if (importantFocus == this)
        {
            return true;
        }

        if (Space == null || importantFocus.Space == null)
        {
            return false;
        }

        //if in row or col return true;
        if (Space.Column == importantFocus.Space.Column ||
            Space.Row == importantFocus.Space.Row)
        {
            return true;
        }

        return false;
    }

    public List<Focus> GetObstructedFocus()
    {
        var obstructedFocuses = new List<Focus>();
        // Row or column 0 has no tile one lower in both, so nothing is obstructed; a space at row
        // 3, column 5 checks grid entry [2, 4].
        if (Space == null || Space.Column == 0 || Space.Row == 0)
        {
            return obstructedFocuses;
        }
        
        var tileFocus = Space.Floor.Grid[Space.Row - 1, Space.Column - 1];
        
        tileFocus.OccupiedActors.ForEach(actor => 
        {

            obstructedFocuses.AddIfUnique (actor.gameObject.GetComponent<Focus>());
        });

        return obstructedFocuses;
    }

    void OnDestroy()
    {
        // The controller may already be gone during teardown, so unsubscribing only happens when
        // it exists.
        if(Singleton<FocusController>.Instance != null)
        {
            Singleton<FocusController>.Instance.Unsubscribe(this);
        }
    }

    void Update()
    {
        // Only enemy actors recompute Important; for everything else the value set elsewhere or in
        // the inspector is left alone.
        if(Actor == null || !(Actor is GridEnemyController) || GameInfo.Player == null || GameInfo.Player.DominateSpace == null || Space == null)
        {
            return;
        }
        Important = GameInfo.Player.DominateSpace.Column == Space.Column || GameInfo.Player.DominateSpace.Row == Space.Row;
    }
}
