/*
 * Shows the player's face on this Image according to a state machine. A "PlayerTookDamage" message
 * switches to Hurt, which holds the hurt face for HurtHoldDuration and then returns to Normal.
 * Normal polls the player each frame and moves to Dead while the player is dying or to Confused
 * while a confused status is present; those states return to Normal once their condition clears.
 * Faces come from the selected avatar's data.
 */
using MonsterLove.StateMachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PortraitController : MonoBehaviour
{
    public enum PortraitState
    {
        Normal,
        Hurt,
        Dead,
        Confused,
    }

    /// <summary>
    /// Read anew on each access, so a change of selected avatar is picked up on the next face
    /// change.
    /// </summary>
    public PlayerAvatarData PlayerData { get { return Singleton<MasterGameStateController>.Instance.SelectedPlayerAvatar; } }
 
    public float HurtHoldDuration = .5f;
    public float HappyHoldDuration = .5f;

    StateMachine<PortraitState> _StateMachine;

    Image m_PortraitImage;

    void Start()
    {
        m_PortraitImage = GetComponent<Image>();

        _StateMachine = StateMachine<PortraitState>.Initialize(this);

        MessageController.StartListening("PlayerTookDamage", PlayerTookDamage);

        SetPortrait(PortraitState.Normal);

        _StateMachine.ChangeState(PortraitState.Normal);
    }

    void PlayerTookDamage(object[] args)
    {
        _StateMachine.ChangeState(PortraitState.Hurt);
    }

    void SetPortrait(PortraitState state)
    {
        // With no avatar selected, the current sprite is kept unchanged.
        if (PlayerData == null)
        {
            return;
        }
         
        m_PortraitImage.sprite = GetFaceSprite(state);
    }

    Sprite GetFaceSprite(PortraitState state)
    {
        switch (state)
        {
            case PortraitState.Normal:
                // Normal uses the happy portrait; an unmatched state yields null.
                return PlayerData.HappyPortrait;
            case PortraitState.Hurt:
                return PlayerData.HurtPortrait;
            case PortraitState.Dead:
                return PlayerData.DeadPortrait;
            case PortraitState.Confused:
                return PlayerData.ConfusedPortrait;
        }
        return null;
    }

    //-----------------------
    // Normal
    void Normal_Enter()
    {
        SetPortrait(PortraitState.Normal);
    }
    void Normal_Update()
    {
        // Without a player nothing changes; dying is checked first, so a confused player who is
        // dying shows Dead.
        if (GameInfo.Player == null)
        {
            return;
        }
        if (GameInfo.Player.IsDieing())
        {
            _StateMachine.ChangeState(PortraitState.Dead);
        }
        else if (ActorStatusFactory.HasActorStatus<ConfusedActorStatus>(GameInfo.Player))
        {
            _StateMachine.ChangeState(PortraitState.Confused);
        }
    }

    void Normal_Exit()
    {

    }

    //-----------------------
    // On Player Damage
    void Player_OnActorDamagedEvent(ActorBase actor, int damagedTaken)
    {
        _StateMachine.ChangeState(PortraitState.Hurt);
    }

    //-----------------------
    // Hurt
    IEnumerator Hurt_Enter()
    {
        SetPortrait(PortraitState.Hurt);

        // After the hold the face returns to Normal, which re-checks dying and confusion.
        yield return new WaitForSeconds(HurtHoldDuration);

        _StateMachine.ChangeState(PortraitState.Normal);
    }
    void Hurt_Update()
    {
        if (GameInfo.Player.IsDieing())
        {
            _StateMachine.ChangeState(PortraitState.Dead);
        }
    }
    //-----------------------
    // Dead
    void Dead_Enter()
    {
        SetPortrait(PortraitState.Dead);
    }

    void Dead_Update()
    {
        if (!GameInfo.Player.IsDieing())
        {
            _StateMachine.ChangeState(PortraitState.Normal);
        }
    }

    //-----------------------
    // Confused
    void Confused_Enter()
    {
        SetPortrait(PortraitState.Confused);
    }
    void Confused_Update()
    {
        if (!ActorStatusFactory.HasActorStatus<ConfusedActorStatus>(GameInfo.Player))
        {
            _StateMachine.ChangeState(PortraitState.Normal);
        }
    }
}
