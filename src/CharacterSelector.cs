using DG.Tweening;
using MonsterLove.StateMachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelector : MonoBehaviour{
    /// How much to move the selector for the idle bounce.
    public float LongPlungeSwayAmount_X = 0.75f;
    /// How much to move the selector for the idle bounce.
    public float LongPlungeSwayAmount_Y = 1.5f;
    ///X Speed the selector moves when it's highlighted.
    public float LongPlungeSwaySpeed_X = 3f;
    /// How fast the selector moves when it's highlighted.
    public float LongPlungeSwaySpeed_Y = 2f;

    Vector3 _LongPlungeBasePosition;
    float _LongPlungeDistance;

    /// Tint when not selected.
    public Color UnselectedTint;
    /// Tint when selected.
    public Color SelectedTint;

    public enum State
    {
        Hidden,
        Unselected,
        Selected,
        Picked
    }

    public PlayerAvatarData PlayerAvatar;

    public StateMachine<State> StateCtrl;

    public SpineAnimationController Animator;

    public static CharacterSelector Create(PlayerAvatarData avatarData, Vector3 spawnPos)
    {
        var go = Instantiate(avatarData.CharacterSelectorPrefab, spawnPos, Quaternion.identity).GetComponent<CharacterSelector>();
        go.PlayerAvatar = avatarData;
        return go;
    }

    private void Awake()
    {
        Animator = GetComponentInChildren<SpineAnimationController>();
        Animator.SetDirection(Direction.SouthEast);

        StateCtrl = StateMachine<State>.Initialize(this);
        StateCtrl.ChangeState(State.Hidden);
    }


    void Hidden_Enter()
    {
        Animator.SetAlpha(0);
    }

    IEnumerator Unselected_Enter()
    {
        yield return new WaitForSeconds(.3f);
        Animator.SetAlpha(0);
    }


    void Selected_Enter()
    {
        Animator.SetAlpha(1);
        _LongPlungeBasePosition = Vector3.zero;
    }

    void Selected_Update()
    {
        var anchorPos = Animator.transform.localPosition;
        anchorPos.x = _LongPlungeBasePosition.x + (Mathf.Sin(Time.time * LongPlungeSwaySpeed_X) * LongPlungeSwayAmount_X);
        anchorPos.y = _LongPlungeBasePosition.y + (Mathf.Sin(Time.time * LongPlungeSwaySpeed_Y) * LongPlungeSwayAmount_Y);
        Animator.transform.localPosition = anchorPos;
    }

    void Picked_Enter()
    {
    }
}
