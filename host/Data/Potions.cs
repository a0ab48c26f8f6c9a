/*
 * One PotionData per PotionStatus class, keyed by the ids of the localization file, plus the
 * Hidden entry whose name labels an unrevealed potion. The potions UnlockableDefintions lists
 * start locked, the rest unlocked; each lasts a few turns unless its effect is instant. Also the
 * bottle images of the potion pickup and inventory item, the moving bottles, the HUD's
 * held-potion slot and its number masks.
 */
using System;
using Scripts.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the potion assets into data.Potions and wires the bottle images. Create reads
/// data.PickupItems and, through data.Effect, data.BlankEffect, so whatever fills them must run
/// first; GameData.Create calls Core.Create before it.
/// </summary>
public static class Potions
{
    /// <summary>
    /// Each potion goes through Add. The later steps then look potions up in data.Potions by type
    /// or id, so they only work after the Add calls above them. Find returns null for a missing
    /// entry, and the next member access then throws.
    /// </summary>
    public static void Create(BootScene scene, GameData data)
    {
        // Duration follows the duration type: Turns potions last 5, while Floor and Instant
        // potions pass 1. Only Hidden below passes 0.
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

        // Arithmaphobia's active effect is animated; the spear potion's shows the spear count.
        var arithmaphobia = data.Potions.Find(p => p.Type == PotionType.Arithmaphobia);
        // Arithmaphobia does not play the generic category effect while it persists; it uses its
        // own animated effect instead.
        arithmaphobia.PlayGenericCategoryEffect_OnPersist = false;
        // Replaces the blank effect that Add set with a dedicated prefab. The Animator goes on
        // that prefab itself.
        arithmaphobia.PotionActiveParticleEffect = new EffectFactory.Effect { Prefab = scene.Prefab("Arithmaphobia Effect") };
        BootScene.Add<Animator>(arithmaphobia.PotionActiveParticleEffect.Prefab);
        // The spear effect's CountText is a Text on the same prefab object as the SpearCounterUi
        // that reads it.
        var spear = data.Potions.Find(p => p.Type == PotionType.Spear);
        spear.PotionActiveParticleEffect = new EffectFactory.Effect { Prefab = scene.Prefab("Spear Counter") };
        BootScene.Add<SpearCounterUi>(spear.PotionActiveParticleEffect.Prefab).CountText = BootScene.Add<Text>(spear.PotionActiveParticleEffect.Prefab);

        // The potions that UnlockableDefintions unlocks in play start locked.
        foreach (var unlock in new UnlockableDefintions().PossibleUnlocks)
            if (unlock.UnlockableType == UnlockableType.Potion)
                data.Potions.Find(p => p.id == unlock.Id).UnlockedByDefault = false;

        // Only read for its name; never handed out.
        var hidden = Add(data, PotionType.Hidden, "pot_hidden", null, PotionCategory.Utility, StatusDurationType.Instant, 0);
        // Hidden is added after the locking loop, so that loop never touches it. It has no status
        // type (see Add) and is both disabled and locked here directly.
        hidden.Enabled = false;
        hidden.UnlockedByDefault = false;

        // Takes the first pickup whose type is Potion. If there is none, the GetComponent call on
        // the next line throws.
        var pickup = data.PickupItems.Find(p => p.PickupType == PickupItemType.Potion);
        var potionPickup = pickup.GridAsset.GetComponent<PotionPickup>();
        // A placed or dropped potion is drawn from the session's pool when it appears.
        potionPickup.Type = PotionType.Random;
        // The grid pickup and the inventory item each get their own bottle and free-refills child,
        // so the two setters never share objects.
        potionPickup.Setter = Bottle(scene, pickup.GridAsset.transform);
        potionPickup.FreeRefillUiSetter = FreeRefills(scene, pickup.GridAsset.transform);
        var item = pickup.InventoryAsset.GetComponent<PotionInventoryItem>();
        item.Setter = Bottle(scene, item.transform);
        item.FreeRefillUiSetter = FreeRefills(scene, item.transform);
    }

    /// <summary>
    /// The HUD's held-potion slot (a PotionModule on the playing canvas) and the store's moving bottles.
    /// </summary>
    public static void Hud(BootScene scene, Transform hud, Canvas canvas)
    {
        // The slot is a UI object under the HUD; every part the PotionModule needs is created as a
        // component or child of it.
        var go = scene.UiObject("PotionModule", hud);
        var module = BootScene.Add<PotionModule>(go);
        module.ParentCanvas = canvas;
        module.CanvasGroup = BootScene.Add<CanvasGroup>(go);
        module.AnimationCtrl = BootScene.Add<Animator>(go);
        module.PotionButton = BootScene.Add<Button>(go);
        // The cast expects UiObject to give a RectTransform; if it does not, this line throws
        // InvalidCastException.
        module.InventoryAnchorRectTransform = (RectTransform)scene.UiObject("InventoryAnchor", go.transform).transform;
        module.PotionTransform = scene.UiObject("Potion", go.transform).transform;
        // The bottle is nested under the "Potion" child, while the free-refills marker sits on the
        // module's own object.
        module.Setter = Bottle(scene, module.PotionTransform);
        module.FreeRefillUiSetter = FreeRefills(scene, go.transform);
        module.LabelContainer = scene.UiObject("Label", go.transform);
        module.PotionLabelText = BootScene.Add<Text>(module.LabelContainer);
        module.DrinkCountText = BootScene.Add<Text>(scene.UiObject("DrinkCount", go.transform));

        // Arithmaphobia masks the HUD's numbers: the floor counter and the health number.
        var playingCanvas = hud.GetComponent<PlayingUiCanvas>();
        // Both number texts come from the PlayingUiCanvas on the hud object. If the hud has no
        // such component, these lines throw.
        BootScene.Add<ArithmaphobiaTextChanger>(playingCanvas.FloorCounter.CountText.gameObject);
        BootScene.Add<ArithmaphobiaTextChanger>(playingCanvas.PlayerHeathBarModulePrefab.HealthNumberText.gameObject);

        var store = scene.Root.GetComponentInChildren<PotionStore>(true);
        var movingUi = store.MovingPotionUiPrefab.gameObject;
        BootScene.Add<JumpingItemUi>(movingUi);
        // The store reads the moving bottle's setter off the prefab's root.
        var movingSetter = BootScene.Add<PotionUiSetter>(movingUi);
        movingSetter.Inner = BootScene.Add<Image>(scene.UiObject("Inner", movingUi.transform));
        movingSetter.Outer = BootScene.Add<Image>(scene.UiObject("Outer", movingUi.transform));
        // The returned setter is discarded; only the child object and its component remain on the
        // moving prefab.
        FreeRefills(scene, movingUi.transform);
        // Unlike the UI prefab, the world prefab gets a nested "Bottle" child, and its setter
        // reference is not kept.
        Bottle(scene, store.MovingPotionWorldPrefab);
    }

    /// <summary>
    /// Creates a "Bottle" child holding Inner and Outer images and returns its setter for the
    /// caller to store.
    /// </summary>
    static PotionUiSetter Bottle(BootScene scene, Transform parent)
    {
        var go = scene.UiObject("Bottle", parent);
        var setter = BootScene.Add<PotionUiSetter>(go);
        setter.Inner = BootScene.Add<Image>(scene.UiObject("Inner", go.transform));
        setter.Outer = BootScene.Add<Image>(scene.UiObject("Outer", go.transform));
        return setter;
    }

    static FreeRefillsUiPotionSetter FreeRefills(BootScene scene, Transform parent)
    {
        return BootScene.Add<FreeRefillsUiPotionSetter>(scene.UiObject("FreeRefills", parent));
    }

    /// <summary>
    /// Fills every asset field of one potion and appends it to data.Potions. Sprites and textures
    /// are named after the id, so Program's change printout shows, for example, "pot_healing" for
    /// an image drawing that potion's UiInner.
    /// </summary>
    static PotionData Add(GameData data, PotionType type, string id, Type statusType, PotionCategory category, StatusDurationType durationType, int duration)
    {
        var potion = BootScene.Asset<PotionData>(id);
        potion.Type = type;
        potion.id = id;
        // A null statusType, which only Hidden passes, leaves the status type reference null
        // instead of wrapping it.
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
        // Each data.Effect() call returns a new Effect object. The four effect fields therefore
        // hold separate objects that all point to the same BlankEffect prefab, and reassigning one
        // field, as Create does for Arithmaphobia and Spear, leaves the others alone.
        potion.PotionUseParticleEffect = data.Effect();
        potion.PotionProcParticleEffect = data.Effect();
        potion.PotionActiveParticleEffect = data.Effect();
        potion.PotionDeactivatedParticleEffect = data.Effect();
        // The buff's text id is "buff_" plus the potion id, for example "buff_pot_poison".
        potion.BuffMetadata = Buff(data, "buff_" + id);
        data.Potions.Add(potion);
        return potion;
    }

    /// <summary>
    /// Perks.Add and Perks.Fill also call this, with "buff_" plus the perk id. Fill and Levels call
    /// it once per BuffData field and per level, so a single perk can request the same text id more
    /// than once.
    /// </summary>
    public static BuffData Buff(GameData data, string textId)
    {
        var buff = BootScene.Asset<BuffData>(textId);
        buff.TextId = textId;
        buff.ProccedEffect = data.Effect();
        // The icon asset's name is the text id plus " Icon"; its sprite carries the bare text id
        // as its name.
        buff.IconData = BootScene.Asset<BuffIconData>(textId + " Icon");
        buff.IconData.BuffIconSprite = new Sprite { name = textId };
        return buff;
    }
}
