/*
 * One PerkData per PerkBase class, keyed by the ids of the localization file; the perks that the
 * unlocks name are player perks. Each perk's prefab carries its class with its inspector fields
 * filled: every buff a buff asset, every effect the blank effect, every level list three levels
 * that rise by one, and the amounts the code leaves at zero (vampire strikes' heal and proc rate,
 * shrapnel's damage and stun) set so the perk acts. PerkStore clones the prefab under itself when
 * the perk is gained.
 * Build, once the scene's objects exist, gives the perk selection, deposit and withdraw panels
 * their frames and lists, the general vendor quips, makes the deposit and withdraw actors
 * interactable, and makes the perk vendor's prefab.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Perks
{
    static readonly string[] PlayerPerks =
    {
        "life_sentence", "hardened_criminal", "forgery", "snake_biting", "blinking", "free_refills", "sticky_fingers", "impatience"
    };

    /// <summary>
    /// The perk vendor: an inactive prefab, placed on a tile the way ActorFactory places its props.
    /// </summary>
    public static PerkVendor VendorPrefab;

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
        perk.PlayerPerk = Array.IndexOf(PlayerPerks, id) >= 0;
        perk.PerkImage = new Sprite { name = id };
        perk.BuffData = Potions.Buff(data, "buff_" + id);

        var prefab = scene.Prefab(id);
        var component = BootScene.Add(prefab, perkType);
        Fill(data, id, component);
        if (component is VampireStrikesPerk vampire)
        {
            vampire.ProcHealAmount = 1;
            vampire.ProcIncreaseRate = 0.25f;
        }
        if (component is ShrapnelPerk shrapnel)
        {
            shrapnel.Damage = 1;
            shrapnel.StunDuration = 1;
        }
        perk.PerkPrefab = prefab;
        data.Perks.Add(perk);
    }

    /// <summary>
    /// Fills the inspector fields of a perk (or of one of its levels) that the code leaves empty.
    /// </summary>
    static void Fill(GameData data, string id, object target)
    {
        var declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
        foreach (var field in target.GetType().GetFields(declared))
        {
            var type = field.FieldType;
            if (type == typeof(BuffData))
                field.SetValue(target, Potions.Buff(data, "buff_" + id));
            else if (type == typeof(EffectFactory.Effect))
                field.SetValue(target, data.Effect());
            else if (type == typeof(GameObject))
                field.SetValue(target, data.BlankEffect);
            else if (type.IsArray)
                field.SetValue(target, Levels(data, id, type.GetElementType()));
        }
    }

    /// <summary>
    /// Three levels, each int field one more than the level before.
    /// </summary>
    static Array Levels(GameData data, string id, Type elementType)
    {
        var levels = Array.CreateInstance(elementType, 3);
        for (int i = 0; i < levels.Length; i++)
        {
            if (elementType == typeof(BuffData))
            {
                levels.SetValue(Potions.Buff(data, "buff_" + id), i);
                continue;
            }

            var level = Activator.CreateInstance(elementType);
            Fill(data, id, level);
            foreach (var field in elementType.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType == typeof(int))
                    field.SetValue(level, (int)field.GetValue(level) + i);
            }
            levels.SetValue(level, i);
        }
        return levels;
    }

    public static void Build(BootScene scene)
    {
        var selection = Frame<PerkSelectionUiController, PerkSelectionFrameModule, PerkSelectionNavigationModule>(scene);
        selection.Navigation = selection.GetComponentInChildren<PerkSelectionNavigationModule>(true);
        Frame<DepositPerkUiController, DepositPerkFrameModule, DepositPerkSelectionNavigationModule>(scene);
        Frame<WithdrawlPerkUiController, WithdrawPerkFrameModule, WithdrawPerkSelectionNavigationModule>(scene);

        var quips = BootScene.Asset<QuipCollectionData>("General Quips");
        quips.Quips.Add(new QuipCollectionData.Quip { Id = "quip_general_1" });
        quips.Quips.Add(new QuipCollectionData.Quip { Id = "quip_hint_1", Hint = true });
        scene.Root.GetComponentInChildren<CellBlockAssetFactory>(true).PerkVendorQuipsGeneral = quips;

        var actors = scene.Root.GetComponentInChildren<ActorFactory>(true);
        actors.PerkDepositActorPrefab.GetComponent<PerkDepositActor>().Interactable = true;
        actors.PerkWithdrawlActorPrefab.GetComponent<PerkWithdrawlActor>().Interactable = true;

        VendorPrefab = (PerkVendor)Actors.Prefab(scene, "PerkVendor", typeof(PerkVendor));
        VendorPrefab.Interactable = true;
        VendorPrefab.Animator = Actors.Animation(scene, VendorPrefab.Graphic);
        VendorPrefab.QuipNotificationPrefab = Ui.Notification<QuipNotificationModule>(scene, NotificationController.NotifcationType.Quip);
        Floors.HubVendorTile(scene.Data).PlacedGameObject = VendorPrefab.gameObject;
    }

    /// <summary>
    /// A frame on the panel's landscape canvas, with its Cancel prompt and the list of perks under it,
    /// laid out in a column so the arrow keys move between them.
    /// </summary>
    static TFrame Frame<TPanel, TFrame, TList>(BootScene scene)
        where TPanel : UiController<TPanel> where TFrame : Module where TList : Module
    {
        var panel = scene.Root.GetComponentInChildren<TPanel>(true);
        var frame = BootScene.Add<TFrame>(scene.UiObject(typeof(TFrame).Name, panel.LandScapeCanvas.transform));
        BootScene.Add<Animator>(frame.gameObject);
        Ui.InputPrompts(scene, frame.transform, InputKeyEntryData.InputType.Cancel);

        var list = scene.UiObject(typeof(TList).Name, frame.transform);
        var navigation = (NavigationBarModule<PerkSelectionNavigationItem, PerkData>)(Module)BootScene.Add<TList>(list);
        navigation.ItemContainer = list.transform;
        BootScene.Add<Ui.EntryColumn>(list);
        navigation.ItemPrefab = Item(scene);
        return frame;
    }

    static PerkSelectionNavigationItem Item(BootScene scene)
    {
        var go = scene.UiPrefab("PerkItem");
        BootScene.Add<Button>(go);
        var item = BootScene.Add<PerkSelectionNavigationItem>(go);
        item.Setter = BootScene.Add<PerkUiSetter>(go);
        item.Setter.Image = BootScene.Add<Image>(go);
        item.Setter.Name = BootScene.Add<Text>(scene.UiPrefab("Name", go.transform));
        item.Setter.Description = BootScene.Add<Text>(scene.UiPrefab("Description", go.transform));
        return item;
    }
}
