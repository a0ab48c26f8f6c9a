/*
 * Playable character definition: a localized name and prisoner number looked up by Id, portraits,
 * starting stats and perks, prefabs, trail and impact effects, and an unlock check that tests its
 * enable flags before asking the ProgressController singleton.
 */
using System.Collections.Generic;
using _DataPersistance.Plunge;
using localization;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerAvatarData" , menuName = "Data/Player Avatar") ]
public class PlayerAvatarData : ScriptableObject
{
    public bool UnlockedByDefault;

    [Header("Info")]
    public string Id;
    /// <summary>
    /// Fetched from PlungeTextController on every read, with no local cache.
    /// </summary>
    AvatarText textData => PlungeTextController.Instance.GetAvatar(Id);
    public string AvatarName => textData.avatarname;
    public string PrisonerNumber => textData.prisonernumber;

    [Header("Portraits")]
    public Sprite HappyPortrait;
    public Sprite ConfusedPortrait;
    public Sprite HurtPortrait;
    public Sprite DeadPortrait;
    public Sprite JournalPortrait;
    public Sprite ExecutedMugshotPortrait;
    public Sprite EscapedMugshotPortrait;

    [Header("Starting Stats")]
    public int StartingMaxHp = 3;
    public int StartingArmor;

    public int BaseAttack = 1;
    /// <summary>
    /// Inspector limits keep base range within 1–5 and starting cheat-death chances within 0–5.
    /// </summary>
    [Range(1,5)]
    public int BaseRange = 1;

    [Range(0,5)]
    public int StartingCheatDeathChances;

    public List<PerkData> StartingPerks;

    public GameObject Prefab;
    public GameObject CharacterSelectorPrefab;
    public PlayerAvatars AvatarType;

    public Color PrimaryColor;
    
    [Header("Trails")]
    public EffectFactory.DirectionalEffects DashTrail;

    [Header("Attack")]
    public EffectFactory.DirectionalEffects AttackImpactEffect;
    public SpineAnimationController GraphicPrefab;

    public bool Enabled = true;
		public bool EnabledInDemo = true;

		/// <summary>
		/// The order of checks matters. Enabled is tested first, so a disabled avatar stays locked
		/// even when all characters are unlocked. In a demo, EnabledInDemo unlocks the avatar
		/// outright; otherwise the saved unlock record decides.
		/// </summary>
		public bool Unlocked()
    {
				if (!Enabled) return false;
				var ctrl = Singleton<ProgressController>.Instance;
        if (ctrl.AllCharactersUnlocked) return true;
        if (ctrl.Demo && EnabledInDemo) return true;

				return ctrl.IsPlayerAvatarUnlocked(this);

    }
}
