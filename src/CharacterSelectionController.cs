/*
 * Runs the character-select sequence through a state machine that starts Disabled.
 * StartCharacterSelection enters Active. Entering Active puts this object above the player, starts
 * the player's long plunge, destroys the player once the plunge begins, and then rebuilds one
 * selector per unlocked avatar at the below socket. SelectAvatar runs a coroutine that sends the
 * current selector down and brings the chosen one from the above socket to the center.
 * ConfirmSelection marks the pick, destroys the selectors and switches to Selected, which leaves
 * Active and restores the plunge start position.
 */
using DG.Tweening;
using MonsterLove.StateMachine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterSelectionController : Singleton<CharacterSelectionController>
{
    public float PlungeTransitionTime = 1f;
    public float PlungeTransitionDistance = 60f;
    public Vector3 PlungeFromPosition;
    public float PlungeToY;
    public List<CharacterSelector> Selections;
    public GameObject BelowSocket;
    public GameObject centerSocket;
    public GameObject AboveSocket;
    public int SelectionIndex;
    public float MoveDuration = 0.3f;
    public Ease MoveEase;
    public float TimeBeforeCameraStateChange = 1f;
    /// <summary>
    /// True while SelectAvatarSequence runs; SelectAvatar reads it to decide whether a swap in
    /// progress must be cancelled first.
    /// </summary>
    public bool inTransition = false;

    private StateMachine<State> _StateCtrl;

    /// <summary>
    /// Holds the tween from the latest MoveSelector, so an interrupted swap can complete it before
    /// the selectors are reset.
    /// </summary>
    Tween _MovementTween;

    /// <summary>
    /// The selector shown at the center. It stays null until the first SelectAvatar, and it is set
    /// to null when no selector matches the requested avatar.
    /// </summary>
    CharacterSelector currentSelector;

    public enum State
    {
        Disabled,
        Active,
        Selected
    }

    private void Start()
    {
        // Initialize binds state methods by name, so Active_Enter and Active_Exit run when the
        // state enters or leaves Active.
        _StateCtrl = StateMachine<State>.Initialize(this);
        _StateCtrl.ChangeState(State.Disabled);
    }

    public void StartCharacterSelection()
    {
        _StateCtrl.ChangeState(State.Active);
    }

    /// <summary>
    /// The list is left filled with destroyed objects. ClearSelectors empties it on the next Active
    /// entry.
    /// </summary>
    void EndCharacterSelection()
    {
        foreach(var selection in Selections)
        {
            if (selection != null)
                Destroy(selection.gameObject);
        }
    }

    private void InitSelectors()
    {
        var playerAvatars = Singleton<ProgressController>.Instance.GetUnlockedPlayerAvatars();
        foreach(var avatar in playerAvatars)
        {
            // Each selector spawns at the below socket with its avatar set by Create.
            Selections.Add(CharacterSelector.Create(avatar, BelowSocket.transform.position));
        }
    }

    void ClearSelectors()
    {
        foreach(var sel in Selections)
        {
            if (sel != null)
                Destroy(sel.gameObject);
        }
        Selections.Clear();
    }

    public void SelectAvatar(PlayerAvatarData playerData)
    {
        if (inTransition)
        {
            // Stops every coroutine started on this component, including a pending camera change.
            // Completing the tween snaps it to its end. Every selector is then put back below and
            // Unselected, so the new sequence starts from a known layout.
            StopAllCoroutines();
            _MovementTween.Complete();
            //Move every selector back to below socket
            foreach (var selector in Selections)
            {
                selector.transform.position = BelowSocket.transform.position;
                selector.StateCtrl.ChangeState(CharacterSelector.State.Unselected);
            }
        }
        StartCoroutine(SelectAvatarSequence(playerData));
    }

    IEnumerator SelectAvatarSequence(PlayerAvatarData playerData)
    {
        inTransition = true;
        //Move the currently selected away
        yield return MoveCurrentSelectorAway();
         // FirstOrDefault gives null when no selector holds this avatar.
         // MoveCurrentSelectorToCenter then does nothing.
         currentSelector = Selections.FirstOrDefault(s => s.PlayerAvatar == playerData);
        yield return MoveCurrentSelectorToCenter();

        inTransition = false;
    }

    IEnumerator MoveCurrentSelectorAway()
    {
        if (currentSelector == null)
            yield break;

        currentSelector.StateCtrl.ChangeState(CharacterSelector.State.Unselected);
        // Because from is null, the selector tweens from wherever it currently is down to the
        // below socket.
        yield return MoveSelector(currentSelector, BelowSocket, null, MoveDuration);
    }

    IEnumerator MoveCurrentSelectorToCenter()
    {
        if (currentSelector == null)
            yield break;

        currentSelector.StateCtrl.ChangeState(CharacterSelector.State.Selected);
        // The new pick is placed at the above socket and tweened to the center, so it enters from
        // above while the old one leaves downward.
        yield return MoveSelector(currentSelector, centerSocket, AboveSocket, MoveDuration);
    }

    IEnumerator MoveSelector(CharacterSelector selection, GameObject to, GameObject from = null, float moveDuration = 0f)
    {
        // The selector is parented to the target socket before it moves, so it ends up under the
        // socket it lands on.
        selection.transform.SetParent(to.transform);

        if (moveDuration > 0)
        {
            if (from != null)
                selection.transform.position = from.transform.position;
            _MovementTween = selection.transform.DOMove(to.transform.position, moveDuration).SetEase(MoveEase);

            // The coroutine waits on scaled time for the full duration rather than on the tween.
            // With 0.3 it resumes 0.3 s later.
            yield return new WaitForSeconds(moveDuration);
        }
        else
        {
            selection.transform.position = to.transform.position;
        }

    }

    public void ConfirmSelection()
    {
        AudioHelper.PlaySfx(GameInfo.Instance.MainSfxLib.UiAccept);

        if (currentSelector != null)
        {
            currentSelector.StateCtrl.ChangeState(CharacterSelector.State.Picked);
        }
        else
        {
            // With no current selector, the pick falls back to SelectionIndex, which must be a
            // valid index into Selections.
            Selections[SelectionIndex].StateCtrl.ChangeState(CharacterSelector.State.Picked);
        }
        EndCharacterSelection();
        // Leaving Active runs Active_Exit, which clears the UI state and moves this object back to
        // PlungeFromPosition.
        _StateCtrl.ChangeState(State.Selected);
    }

    #region States
    IEnumerator Active_Enter()
    {
        // The camera change runs alongside the plunge after an unscaled delay.
        StartCoroutine(DelayedCameraStateChange());

        var player = GameInfo.Player;
        if(player != null)
        {
            transform.position = new Vector3(player.ActorPosition.x, player.ActorPosition.y + PlungeToY, player.ActorPosition.z);
            player.StartLongPlunge(PlungeTransitionDistance, PlungeTransitionTime);
            // The routine waits until the player reports it is in the long plunge, and only then
            // destroys the player object.
            yield return new WaitUntil(() => player.IsInLongPlunge());
            Destroy(GameInfo.Player.gameObject);
        }
        else
        {
            // Without a player, a fixed one-second wait replaces the plunge delay.
            yield return new WaitForSeconds(1);
        }

        // Clearing before rebuilding keeps repeated Active entries from stacking duplicate
        // selectors.
        ClearSelectors();
        InitSelectors();

        UiStateController.Instance.SetState(UiStateType.CHARACTERSELECTION);
    }

    IEnumerator DelayedCameraStateChange()
    {
        yield return new WaitTimeScaleIndependent(TimeBeforeCameraStateChange);
        CameraStateController.Instance.SetState(CameraStateType.CharacterSelection);
    }

    void Active_Exit()
    {
        UiStateController.Instance.SetState(UiStateType.NONE);
        transform.position = PlungeFromPosition;
    }



    #endregion
}
