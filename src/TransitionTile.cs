/*
 * Base class for tiles that take the player to another floor once unlocked. Unlock sets _Unlocked,
 * turns on the light, schedules the swing-open animation and blocks enemy movement on the tile. If
 * the player already stands on the tile, Unlock starts the leave sequence; otherwise OnActorEnter
 * starts it when the player steps on. That sequence runs the FloorFeedback hook, waits briefly and
 * calls the subclass's TransitionToNextFloor. The opening animation breaks the chains, and the
 * clip's DoorOpened frame event plays the glow and pops off the cover.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Actors;
using Assets.Scripts.Utilites;
using UnityEngine;

public abstract class TransitionTile : TileBase
{
    protected bool _Unlocked;
    protected bool _StartedUnlockSequence;
    [Header("Visuals")]
    public LightSource LightSource;
    public ParticleSystem OpenTrapDownGlowEffect;
    public GameObject TrapDoorCover;
    public GameObject[] TrapDoorChains;
    
    public string SwingOpenClipName;

    /// <summary>
    /// Pause in seconds between the end of the feedback hook and the floor transition.
    /// </summary>
    float _NextFloorDelayTime = .1f;
    public bool ShouldPlayUnlockSound = true;

    /// <summary>
    /// Once the door is unlocked, turns halt here in addition to the base conditions.
    /// </summary>
    public override bool ShouldHaultTurn => base.ShouldHaultTurn || IsUnlocked();
    protected abstract void TransitionToNextFloor();

    public override bool ShouldStopPlayerSlide(IGridActor actor) {
        return _Unlocked || ShouldRecalculateSlide;
    }

    public override bool ShouldStopTeleport() {
        return IsUnlocked();
    }

    public bool IsUnlocked() {
        return _Unlocked;
    }

    public override void Initialize(TileSeedInfo seedInfo) {
 
        // The light starts off and is switched on only by Unlock.
        if (LightSource != null) {
            LightSource.Active = false;
        }

        base.Initialize(seedInfo);
    }


    protected override void OnActorEnter(IGridActor actor) {
        base.OnActorEnter(actor);

        if (actor is GridPlayerController && _Unlocked){
            StartCoroutine(NextFloorDelay());
        }

    }

    IEnumerator NextFloorDelay() {
        yield return FloorFeedback();
      
        
        yield return new WaitForSeconds(_NextFloorDelayTime);
        TransitionToNextFloor();
    }

    protected virtual IEnumerator FloorFeedback() {
        yield break;
    }

    public void Unlock(float animationDelay = 0) {
        _Unlocked = true;
        if (LightSource != null) {
            LightSource.Active = true;
        }
        // Invoke delays the animation by animationDelay seconds, while the unlocked state takes
        // effect at once.
        Invoke(nameof(PlayUnlockAnimation), animationDelay);
        if (OccupiedActors.Any()) {
            var player = (GridPlayerController)OccupiedActors.FirstOrDefault(a => a is GridPlayerController);
            if (player != null) {
                StartCoroutine(NextFloorDelay());
            }
        }
        this.ApplyTileStatus<BlockedEnemyMovementTileStatus>();
    }

    private void PlayUnlockAnimation() {

        if (ShouldPlayUnlockSound) {
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.KeyPickup);
        }
        BreakChains();
  
        var animator = SpriteCtrl.spriteAnimator;
        var swingAnimation = animator.GetClipByName(SwingOpenClipName);

        animator.Play(swingAnimation);
        animator.AnimationEventTriggered += OnAnimationTrigger;

    }

    void BreakChains() {
        foreach (var chain in TrapDoorChains) {
            if (chain == null)
                continue;

            var popOffEffect = chain.GetComponent<PopOffEffect>();
            if (popOffEffect != null) {
                popOffEffect.Activate();
            }
        }
    }
     void OnAnimationTrigger (tk2dSpriteAnimator caller, tk2dSpriteAnimationClip clip, int frame)
     {
         // Only the frame whose event info is DoorOpened plays the glow and pops the cover; every
         // other animation event is ignored.
         if (!clip.frames[frame].eventInfo.Equals("DoorOpened")) {
             return;
         }

         OpenTrapDownGlowEffect.Play();
         TrapDoorCover.GetComponent<PopOffEffect>().Activate();
     }

    
}
