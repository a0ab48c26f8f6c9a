/*
 * One PotionData per PotionStatus class, keyed by the ids of the localization file, plus the
 * Hidden entry whose name labels an unrevealed potion. Every potion is unlocked by default and
 * lasts a few turns unless its effect is instant.
 */
using System;
using Scripts.Model;
using UnityEngine;

public static class Potions
{
    public static void Create(BootScene scene, GameData data)
    {
        Add(data, PotionType.AlphaSweat, "pot_alphasweat", typeof(AlphaSweatPotionStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Arithmaphobia, "pot_arithmaphobia", typeof(ArithmaphobiaPotionStatus), PotionCategory.Negative, StatusDurationType.Floor, 1);
        Add(data, PotionType.Armor, "pot_armor", typeof(ArmorPotionStatus), PotionCategory.Defensive, StatusDurationType.Instant, 1);
        Add(data, PotionType.Backwash, "pot_backwash", typeof(BackwashPotionStatus), PotionCategory.Negative, StatusDurationType.Instant, 1);
        Add(data, PotionType.Beserk, "pot_beserk", typeof(BeserkPotionStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Blind, "pot_blind", typeof(BlindPotionStatus), PotionCategory.Negative, StatusDurationType.Floor, 1);
        Add(data, PotionType.Confusion, "pot_confusion", typeof(ConfusionPotionStatus), PotionCategory.Negative, StatusDurationType.Turns, 5);
        Add(data, PotionType.DejaBrew, "pot_dejabrew", typeof(DejaBrewPotionStatus), PotionCategory.Utility, StatusDurationType.Instant, 1);
        Add(data, PotionType.Disguise, "pot_disguise", typeof(DisguisePotionStatus), PotionCategory.Defensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Enfeeble, "pot_enfeeble", typeof(EnfeeblePotionStatus), PotionCategory.Negative, StatusDurationType.Turns, 5);
        Add(data, PotionType.Feast, "pot_feast", typeof(FeastPotionStatus), PotionCategory.Recovery, StatusDurationType.Instant, 1);
        Add(data, PotionType.FlipFlop, "pot_flipflop", typeof(FlipFlopPotionStatus), PotionCategory.Negative, StatusDurationType.Turns, 5);
        Add(data, PotionType.Float, "pot_float", typeof(FloatPotionStatus), PotionCategory.Utility, StatusDurationType.Turns, 5);
        Add(data, PotionType.Ghost, "pot_ghost", typeof(GhostStatus), PotionCategory.Utility, StatusDurationType.Turns, 5);
        Add(data, PotionType.Healing, "pot_healing", typeof(HealingPotionStatus), PotionCategory.Recovery, StatusDurationType.Instant, 1);
        Add(data, PotionType.Leech, "pot_leech", typeof(LeechPotionStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.LongRange, "pot_ranged", typeof(LongRangePotionStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Poison, "pot_poison", typeof(PoisonPotionStatus), PotionCategory.Negative, StatusDurationType.Turns, 5);
        Add(data, PotionType.Pull, "pot_pull", typeof(PullPotionStatus), PotionCategory.Utility, StatusDurationType.Instant, 1);
        Add(data, PotionType.ReducedDamage, "pot_reduceddamage", typeof(ReducedDamagePotionStatus), PotionCategory.Defensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Regen, "pot_regen", typeof(RegenPotionStatus), PotionCategory.Recovery, StatusDurationType.Turns, 5);
        Add(data, PotionType.Shimmer, "pot_shimmer", typeof(ShimmerPotionStatus), PotionCategory.Defensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.SlimeSkin, "pot_slimeskin", typeof(SlimeSkinStatus), PotionCategory.Defensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Spear, "pot_spear", typeof(SpearPotionStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Speed, "pot_speed", typeof(SpeedPotionStatus), PotionCategory.Utility, StatusDurationType.Turns, 5);
        Add(data, PotionType.StoneSkin, "pot_stoneskin", typeof(StoneSkinPotionStatus), PotionCategory.Defensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Strength, "pot_strength", typeof(StrengthPotionStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.TeleportAttack, "pot_teleport", typeof(TeleportAttackStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);
        Add(data, PotionType.Thief, "pot_theif", typeof(ThiefPotionStatus), PotionCategory.Utility, StatusDurationType.Turns, 5);
        Add(data, PotionType.WateredDownHealing, "pot_watereddown", typeof(WateredDownHealingPotionStatus), PotionCategory.Recovery, StatusDurationType.Instant, 1);
        Add(data, PotionType.WhirlWindAttack, "pot_whirlwind", typeof(WhirlWindAttackStatus), PotionCategory.Offensive, StatusDurationType.Turns, 5);

        // Only read for its name; never handed out.
        var hidden = Add(data, PotionType.Hidden, "pot_hidden", null, PotionCategory.Utility, StatusDurationType.Instant, 0);
        hidden.Enabled = false;
        hidden.UnlockedByDefault = false;
    }

    static PotionData Add(GameData data, PotionType type, string id, Type statusType, PotionCategory category, StatusDurationType durationType, int duration)
    {
        var potion = BootScene.Asset<PotionData>(id);
        potion.Type = type;
        potion.id = id;
        potion.PotionStatusType = statusType == null ? null : new TypeReferences.ClassTypeReference(statusType);
        potion.Category = category;
        potion.DurationType = durationType;
        potion.DurationAmount = duration;
        potion.Icon = new Sprite { name = id };
        potion.UiInner = new Sprite { name = id };
        potion.UiOuter = new Sprite { name = id };
        potion.HeldInner = new Texture { name = id };
        potion.HeldOutter = new Texture { name = id };
        potion.Tint = Color.white;
        potion.PrimaryColor_1 = Color.white;
        potion.PotionUseParticleEffect = data.Effect();
        potion.PotionProcParticleEffect = data.Effect();
        potion.PotionActiveParticleEffect = data.Effect();
        potion.PotionDeactivatedParticleEffect = data.Effect();
        potion.BuffMetadata = Buff(data, "buff_" + id);
        data.Potions.Add(potion);
        return potion;
    }

    public static BuffData Buff(GameData data, string textId)
    {
        var buff = BootScene.Asset<BuffData>(textId);
        buff.TextId = textId;
        buff.ProccedEffect = data.Effect();
        buff.IconData = BootScene.Asset<BuffIconData>(textId + " Icon");
        buff.IconData.BuffIconSprite = new Sprite { name = textId };
        return buff;
    }
}
