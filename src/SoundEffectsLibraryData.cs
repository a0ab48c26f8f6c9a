/*
 * Holds the game's sound clip assignments as one Inspector asset: each field is a SoundEffectData
 * slot for a game event, and list fields hold several variants of one event. Code reads the slots
 * directly, as BigFallingRubble does with SpellSuperImpact through GameInfo.SfxLibrary, or through
 * the two size lookups, which turn an ActorSize into the matching step or attack whiff clip. The
 * asset keeps no runtime state and picks nothing at random, so any choice among list variants is
 * made by the code reading the list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SoundEffectsLib", menuName = "Effects/Sfx Library")]
public class SoundEffectsLibraryData : ScriptableObject
{
    /// <summary>
    /// Header attributes only group fields in the Inspector, and a field stays under the last
    /// heading above it, so the hit, spell and impact slots after the Attacks block are shown under
    /// Attacks.
    /// </summary>
    [Header("Plunge")]
    public SoundEffectData PlungeStart;
    /// <summary>
    /// Several landing variants; this asset has no selection logic, and an empty list gives readers
    /// nothing to pick.
    /// </summary>
    public List<SoundEffectData> PlungeLand;
    public SoundEffectData FallingLoop;

    [Header("Impact")]
    public SoundEffectData ImpactHeavy;
    public SoundEffectData ImpactMedium;
    public SoundEffectData ImpactLight;

    [Header("Movement")]
    public SoundEffectData MovementStepHeavy;
    public SoundEffectData MovementStepMed;
    public SoundEffectData MovementStepLight;
    /// <summary>
    /// GetMovementStep never returns these, since it only maps Heavy, Medium and Light to the three
    /// single slots above.
    /// </summary>
    public List<SoundEffectData> MovementStepGiantStone;

    [Header("Teleport")]
    public SoundEffectData EnemyTeleport;
    public SoundEffectData PlayerTeleport;
    public SoundEffectData FadingTeleport;
    public SoundEffectData PlayerSlide;

    [Header("Attacks")]
    public SoundEffectData HeavyAttackWiff;
    public SoundEffectData MediumAttackWiff;
    public SoundEffectData LightAttackWiff;

    public SoundEffectData PlayerSwings;
    public SoundEffectData PlayerHitFlesh;
    public SoundEffectData PlayerHitMetal;
    public SoundEffectData PlayerHitInvulnerable;

    public SoundEffectData FireballCast;
    public SoundEffectData FireballImpact;
    public SoundEffectData FireballImpactQuick;
    public SoundEffectData GasSpray;
    public List<SoundEffectData> Beams;
    public SoundEffectData GooDetonate;
    public SoundEffectData GooImpact;
    public SoundEffectData GooImpactDeep;
    public SoundEffectData Zap;
    public SoundEffectData SpellInvoke;

    public List<SoundEffectData> HitNormal;
    public SoundEffectData HitStone;
    public SoundEffectData HitPlayer;
    public List<SoundEffectData> PlayerHitByPhysical;
    public SoundEffectData PlayerHitByPoison;

    [Header("Death")]
    public SoundEffectData DeathEnemy;
    public SoundEffectData DeathPlayer;
    
    [Header("Explosion")]
    public List<SoundEffectData> Explosions;

    [Header("tiles")]
    public SoundEffectData TileSwitchToggled;
    public SoundEffectData StoneTrapToggle;
    public SoundEffectData StoneTrapUp;
    public SoundEffectData StoneTrapDown;
    public SoundEffectData SpikeTrapToggle;

    [Header("UI")]
    public SoundEffectData UiUnlock;
    public SoundEffectData UiClick;
    public SoundEffectData UiAccept;
    public SoundEffectData UiBack;
    public SoundEffectData UiInvalid;
    public SoundEffectData UiPerkScroll;
    public SoundEffectData UiOpenMenu;
    public SoundEffectData UiCloseMenu;

    [Header("Items")]
    public SoundEffectData ArmorPickup;
    public SoundEffectData PlayerHealthRecovery;
    public SoundEffectData KeyPickup;
    public SoundEffectData UseGoodPotion;
    public SoundEffectData UseBadPotion;
    public SoundEffectData ItemDropped;
    public SoundEffectData ItemPickedup;    
    public SoundEffectData ItemDropBoss;    

    [Header("Vines")]
    public List<SoundEffectData> VinesCreep;
    public SoundEffectData VinesEmerge;
    public SoundEffectData VinesDeath;

    [Header("Fire")]
    public SoundEffectData FireBurning;

    [Header("Spells")]
    public List<SoundEffectData> SpellChargeTrigger;
    public List<SoundEffectData> SpellChargeLoop;
    public SoundEffectData SpellSuperTrigger;
    public SoundEffectData SpellSuperImpact;
    public SoundEffectData SpellHum;

    [Header("Stone")]
    public SoundEffectData StoneRumble;

    [Header("Breaking")]
    public SoundEffectData BreakingCage;
    public SoundEffectData Tiles_Breaking;
    public List<SoundEffectData> Tile_Breaking;
    public SoundEffectData DebrisBreak;

    [Header("Other")]
    public SoundEffectData MoltenGlobSpawn;
    public List<SoundEffectData> GazeCharging;

    [Header("Lich")]
    public SoundEffectData Lich_Transition;
    public SoundEffectData Lich_Transition_Drop;
    public List<SoundEffectData> Lich_Laugh;

    [Header("Glass")]
    public List<SoundEffectData> GlassBreaking;
    public SoundEffectData GlassShattering;

    /// <summary>
    /// Maps an actor size to its step clip, e.g. ActorSize.Medium returns MovementStepMed.
    /// </summary>
    public SoundEffectData GetMovementStep(ActorSize size)
    {
        switch (size)
        {
            case ActorSize.Heavy:
                return MovementStepHeavy;
            case ActorSize.Medium:
                return MovementStepMed;
            case ActorSize.Light:
                return MovementStepLight;
            // Any other size returns null, as does a matching slot left empty in the Inspector, so
            // a null result does not tell the caller which case occurred.
            default:
                return null;
        }
    }
    /// <summary>
    /// Same mapping as GetMovementStep for the attack whiff clips, with the same null result for
    /// unmapped sizes or empty slots.
    /// </summary>
    public SoundEffectData GetAttackWiff(ActorSize size)
    {
        switch (size)
        {
            case ActorSize.Heavy:
                return HeavyAttackWiff;
            case ActorSize.Medium:
                return MediumAttackWiff;
            case ActorSize.Light:
                return LightAttackWiff;
            default:
                return null;
        }
    }
}
