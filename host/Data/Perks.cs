/*
 * One PerkData per PerkBase class, keyed by the ids of the localization file. Each perk's prefab
 * carries its class; PerkStore clones it under itself when the perk is gained.
 */
using System;
using UnityEngine;

public static class Perks
{
    public static void Create(BootScene scene, GameData data)
    {
        Add(scene, data, "forgery", typeof(HeavyMetalPerk));
        Add(scene, data, "battery", typeof(Battery));
        Add(scene, data, "better_boots", typeof(BetterBootsPerk));
        Add(scene, data, "blood_lust", typeof(BloodLustPerk));
        Add(scene, data, "butcher", typeof(Butcher));
        Add(scene, data, "damage_boost", typeof(DamageBoost));
        Add(scene, data, "damage_over_time", typeof(DamageOverTime));
        Add(scene, data, "desperation", typeof(DesperationPerk));
        Add(scene, data, "edge_case", typeof(EdgeCasePerk));
        Add(scene, data, "evening_out", typeof(EveningOutPerk));
        Add(scene, data, "extra_helping", typeof(ExtraHelpingPerk));
        Add(scene, data, "free_refills", typeof(FreeRefillPerk));
        Add(scene, data, "guts", typeof(GutsPerk));
        Add(scene, data, "heavy_drinker", typeof(HeavyDrinker));
        Add(scene, data, "hardened_criminal", typeof(ArmorRecoveryPerk));
        Add(scene, data, "impatience", typeof(ImpatiencePerk));
        Add(scene, data, "life_sentence", typeof(IncreasedHealthPerk));
        Add(scene, data, "increased_loot", typeof(IncreasedLootPerk));
        Add(scene, data, "last_man_standing", typeof(LastManStandingPerk));
        Add(scene, data, "momentum", typeof(MomentumPerk));
        Add(scene, data, "new_target_ramping_damage", typeof(NewTargetRampingDamagePerk));
        Add(scene, data, "oddity", typeof(OddityPerk));
        Add(scene, data, "over_plunging", typeof(OverPlungingPerk));
        Add(scene, data, "peaceful_resistance", typeof(PeacefulResistance));
        Add(scene, data, "placebo", typeof(PlaceboPerk));
        Add(scene, data, "snake_biting", typeof(PoisonImmunityPerk));
        Add(scene, data, "potion_duration", typeof(PotionDurationPerk));
        Add(scene, data, "potion_potency", typeof(PotionPotencyPerk));
        Add(scene, data, "ramping_damage", typeof(RampingDamage));
        Add(scene, data, "rasputins_remedy", typeof(RasputinsRemedyPerk));
        Add(scene, data, "blinking", typeof(ReactiveBlinkPerk));
        Add(scene, data, "reactive_reduced_damage", typeof(ReactiveReducedDamagePerk));
        Add(scene, data, "recover_health_on_combo", typeof(RecoverHealthOnComboPerk));
        Add(scene, data, "retalitory_knockback", typeof(RetalitoryKnockbackPerk));
        Add(scene, data, "shrapnel", typeof(ShrapnelPerk));
        Add(scene, data, "sticky_fingers", typeof(StickyFingersPerk));
        Add(scene, data, "stun_enemies_on_plunge", typeof(StunEnemiesOnPlungePerk));
        Add(scene, data, "surrounded_reduced_damage", typeof(SurroundedReducedDamagePerk));
        Add(scene, data, "tap_dancing", typeof(TapDancingPerk));
        Add(scene, data, "thorns", typeof(ThornsPerk));
        Add(scene, data, "vampire_strikes", typeof(VampireStrikesPerk));
    }

    static void Add(BootScene scene, GameData data, string id, Type perkType)
    {
        var perk = BootScene.Asset<PerkData>(id);
        perk.Id = id;
        perk.PerkImage = new Sprite { name = id };
        perk.BuffData = Potions.Buff(data, "buff_" + id);

        var prefab = scene.Prefab(id);
        BootScene.Add(prefab, perkType);
        perk.PerkPrefab = prefab;
        data.Perks.Add(perk);
    }
}
