/*
 * Runs the character selection frame. On activation it selects the first unlocked avatar. Each
 * selection then goes to CharacterSelectionController, refreshes the header and swaps the perk
 * card: the old card slides to OffscreenAnchor, and a new one spawns there and slides to
 * CenterAnchor. Confirming hands the last selected avatar to CharacterSelectionController and then
 * to MasterGameStateController.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
public class CharacterSelectionFrameModule : Module
{
    public Transform                     Container;
    public Transform                     OffscreenAnchor;
    public Transform                     CenterAnchor;

    public PerkSelectionNavigationItem   PerkPrefab;
    /// <summary>
    /// The most recently spawned perk card; it is not cleared after transitioning out.
    /// </summary>
    PerkSelectionNavigationItem          _CurrentPerk;

    public CharacterSelectionHeaderModule CharacterHeader;
    public float                         TransitionTime = .5f;

    /// <summary>
    /// The last avatar passed to OnPlayerAvatarSelected; ConfirmCharacterSelection uses it.
    /// </summary>
    PlayerAvatarData _Selected;

    protected override void OnActivated()
    {
        var firstUnlocked = Singleton<ActorFactory>.Instance.PlayerAvatars.FirstOrDefault(s => s.Unlocked());
        // Called directly here, and also by navigation items through SendMessageUpwards.
        OnPlayerAvatarSelected(firstUnlocked);
        AudioHelper.PlaySfx(Sfx.UiOpenMenu);
        base.OnActivated();
    }

    protected override void OnDeactivated()
    {
        AudioHelper.PlaySfx(Sfx.UiCloseMenu);
        base.OnDeactivated();
    }

    public void OnPlayerAvatarSelected(PlayerAvatarData avatarData)
    {
        _Selected = avatarData;
        Singleton<CharacterSelectionController>.Instance.SelectAvatar(avatarData);
        CharacterHeader.InitForPrisoner(avatarData);
        DespawnCurrentPerk();
        // Only the first starting perk gets a card; an avatar with none gets no new card.
        SpawnNewPerk(avatarData.StartingPerks);
    }
    void DespawnCurrentPerk()
    {
        if(_CurrentPerk == null)
        {
            return;
        }

        _CurrentPerk.TransionOut(OffscreenAnchor, TransitionTime);
    }

    void SpawnNewPerk(List<PerkData> perks)
    {
        if (perks == null || !perks.Any())
            return;
        
        // Spawns at the offscreen anchor so TransitionIn can slide the card into view.
        _CurrentPerk = Instantiate(PerkPrefab, OffscreenAnchor.position, Quaternion.identity, Container);
        _CurrentPerk.Initialize(perks.First());
        _CurrentPerk.TransitionIn(CenterAnchor, TransitionTime);
    }


    public void OnInputKeyInvoked(InputKeyEntryData inputKey)
    {
        var key = inputKey.InputKey;
        switch (key)
        {
            case InputController.InputKeyType.Confirm:
                ConfirmCharacterSelection();
                break;
        }
    }

    public void ConfirmCharacterSelection()
    {
        // The selection controller is confirmed before the game state receives the chosen avatar.
        Singleton<CharacterSelectionController>.Instance.ConfirmSelection();
        Singleton<MasterGameStateController>.Instance.SelectCharacter(_Selected);
    }
}
