/*
 * Singleton that owns the player's perks as child components; Perks re-reads and sorts them by
 * PerkData.Priority on every access. Add builds a perk from its data, parents it here, refreshes
 * the cached passive totals and only then calls OnAcquired. Remove calls OnRemoved before
 * destroying the perk and refreshing the totals. The On-event methods forward each game event to
 * every perk in priority order. Aggregates sum int modifiers, multiply multipliers starting from
 * 1, and treat a flag as true if any perk sets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Central management for player power-ups.
/// </summary>
public class PerkStore : Singleton<PerkStore>
{
    public bool ShowPerkEventTriggers = true;
    public float PerkNameProcScrollDuration = 1.0f;
    public DG.Tweening.Ease PerkNameProcScrollEase = DG.Tweening.Ease.Linear;

    // members
    public List<PerkData> PerkPool;
    /// <summary>
    /// The number of perks InitNewPerksForSelection draws.
    /// </summary>
    public int PerkSelectionCount;
    /// <summary>
    /// IsFullOnCollectedPerks compares against this cap; starting perks do not count toward it.
    /// </summary>
    public int MaxCollectedPerkCount = 3;

    public List<PerkData> PerkSelectionPool;
    public Vector3 PerkNotificationTextOffset;

    [Header("Notifications")]
    public PerkNotificationModule PerkLostNotificationPrefab;
    public PerkNotificationModule PerkGainedNotificationPrefab;

    public PerkFilteredRandom FilteredRandom = new PerkFilteredRandom();
    [Header("Passive stat modifiers")]
    public int DamageModifierValue = 0;
    public int KnockbackModifierValue = 0;
    public int ValunerablityDamageModifierValue = 0;
    public int MeatRecoveryAmountModifier = 0;
    public float DropRateModifier = 1;

    // computed properties
    public List<PerkData> EnabledPerkPool => PerkPool.Where(p => p.Enabled).ToList();

    public void Start()
    {
        // This subscription is how potion use reaches every perk's OnPotionDrank.
        Singleton<PotionStore>.Instance.PotionUsed += OnPotionDrank;
    }

    // perk front-end logic
    public int DamageReductionAmount => Perks.Sum(p => p.DamageReductionModifier);

    /// <summary>
    /// Damage reduction and max health are summed on demand instead of being cached, so overridden
    /// getters are evaluated when these properties are read.
    /// </summary>
    public int MaxHealthModifier => Perks.Sum(p => p.MaxHealthModifer);

    /// <summary>
    ///  perks in priority order
    /// </summary>
    public PerkBase[] Perks => GetComponentsInChildren<PerkBase>().OrderBy(p => p.Data.Priority).ToArray();

    // accessors (perks)

    public float PotionEffectivenessMultiplier => Perks.Select(p => p.PotionEffectivenessMultiplier).Aggregate(1.0f, (x, y) => x * y);
    /// <summary>
    /// Both potion multipliers start from 1.0 and multiply. For example, perks with 1.5 and 2.0
    /// give 3.0, and with no perks the result is 1.
    /// </summary>
    public float PotionDurationMultiplier => Perks.Select(p => p.PotionDurationMultiplier).Aggregate(1.0f, (x, y) => x * y);
    /// <summary>
    /// True if any one perk sets the flag; false when there are no perks.
    /// </summary>
    public bool IgnoreNegativePotionEffects => Perks.Any(p => p.ShouldIgnoreNegativePotionEffects);
    public bool IgnoreTrapEffects => Perks.Any(p => p.ShouldIgnoreTrapEffects);
    public int PotionDrinkCountModifier => Perks.Sum(p => p.PotionDrinkCountModifer);
    public bool ShouldSurviveWithOneHit => Perks.Any(p => p.ShouldSurviveWithOneHp);

    /// <summary>
    /// Leaves out starting perks, so only perks picked up during play can be deposited or fill the
    /// cap.
    /// </summary>
    public List<PerkBase> CollectedPerks => Perks.Where(p => !p.StartingPerk).ToList();

    public bool IsFullOnCollectedPerks()
    {
        return CollectedPerks.Count() >= MaxCollectedPerkCount;
    }

    public void InitNewPerksForSelection()
    {
        // Replaces the previous selection. The draw comes from the session that Init started on
        // FilteredRandom.
        PerkSelectionPool = FilteredRandom.GetRandomSet(PerkSelectionCount);
    }

    public void Add(PerkData perkData, bool startingPerk = false)
    {
        // Null data, or data a held perk already uses (matched by reference), is ignored. Each
        // PerkData therefore yields at most one perk.
        if (perkData == null || Perks.Any(p => p.Data == perkData))
        {
            return;
        }

        // Skips the gain notification when there is no player yet and for the avatar's own
        // starting perks.
        if (GameInfo.Player != null && !GameInfo.Player.AvatarData.StartingPerks.Contains(perkData))
        {
            SpawnPerkNotification(PerkGainedNotificationPrefab, perkData);
        }

        Singleton<ProgressController>.Instance.OnPerkRecieved(perkData);

        // The prefab must carry a PerkBase component. Data and the StartingPerk flag are set
        // before the private Add parents the perk.
        var perk = Instantiate(perkData.PerkPrefab).GetComponent<PerkBase>();
        perk.Data = perkData;
        perk.StartingPerk = startingPerk;
        Add(perk);
    }

    private void SpawnPerkNotification(NotificationItemModule prefab, PerkData perkData)
    {
        // The notification carries only the perk id, as JSON.
        var notificationJson = new JObject
        {
            {"PerkId", perkData.Id}
        };

        NotificationController.Instance.AddNotification(prefab, notificationJson);
    }

    private void Add(PerkBase perk)
    {
        // Parenting comes first because Perks and UpdatePassiveModifierValues only see perks under
        // this object. OnAcquired then runs with totals that already include the new perk.
        perk.SetParent(this);

        UpdatePassiveModifierValues();
        perk.OnAcquired();
    }

    public void Remove(PerkBase perk)
    {
        // OnRemoved runs while the perk still exists. DestroyImmediate takes it out of the
        // hierarchy at once, so the recompute no longer counts it; destroying it also runs
        // PerkBase.OnDestroy, which removes its buffs.
        perk.OnRemoved();
        DestroyImmediate(perk.gameObject);

        UpdatePassiveModifierValues();
    }

    public void Init()
    {
        FilteredRandom.NewSession(EnabledPerkPool);
    }

    public void Clear()
    {
        // Perks is evaluated once into an array, so destroying entries during the loop does not
        // disturb the iteration.
        foreach (var perk in Perks)
        {
            try
            {
                if (perk == null)
                {
                    // We might have Perks that aren't assigned to a GameObject anymore
                    continue;
                }

                perk.OnRemoved();
                DestroyImmediate(perk.gameObject);
            }
            catch(Exception)
            {
                // We may try to remove a perk's GameObject that was destroyed
            }
        }

        // Rebuilds the totals from whatever perks are still present.
        UpdatePassiveModifierValues();
    }

    public void OnFloorCleared(FloorInfo floor)
    {
        // A null floor is not forwarded; the other broadcasts pass their arguments through without
        // checks.
        if(floor == null)
        {
            return;
        }

        foreach (var perk in Perks)
        {
            perk.OnFloorCompleted(floor);
        }
    }

    public void OnPlayerEnterTile(TileBase tile)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerEnterTile(tile);
        }
    }

    public void OnPlayerLeaveTile(TileBase tile)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerLeaveTile(tile);
        }
    }

    public void OnFloorReached(FloorInfo floor)
    {
        foreach (var perk in Perks)
        {
            perk.OnFloorReached(floor);
        }
    }

    public void OnEnemyDefeated(IGridActor actor)
    {
        foreach (var perk in Perks)
        {
            perk.OnEnemyDefeated(actor);
        }
    }

    public void OnActorTakenHit(object source, ActorBase target, int amount)
    {
        foreach (var perk in Perks)
        {
            perk.OnActorTakenHit(source, target, amount);
        }
    }

    public void OnPlayerTakenDamage(object source, int amount)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerTakenDamage(source, amount);
        }
    }

    public void OnPlayerAboutToBeDamaged(ActorBase actor, int amount)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerAboutToBeDamaged(actor, amount);
        }
    }

    public void OnPlayerHitActors(List<IGridActor> hitActors, int amount)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerHitActors(hitActors, amount);
        }
    }

    public void OnPlayerAboutToHitActors(List<IGridActor> hitActors, int amount)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerAboutToHitActors(hitActors, amount);
        }
    }

    public void OnPlayerDoneAttacking()
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerDoneAttacking();
        }
    }

    public void OnPlayerMoveWithoutAttacking()
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerMoveWithoutAttacking();
        }
    }

    public void OnNewTurn(int turnNumber)
    {
        // Each broadcast builds a fresh array of perks. A perk added or removed inside a handler
        // therefore affects the next event, not the loop in progress.
        foreach (var perk in Perks)
        {
            perk.OnNewTurn(turnNumber);
        }
    }

    public void OnPlayerStartingSlide()
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerStartingSlide();
        }
    }

    public void OnPlayerSlideAttack(int travelDistance, List<IOccupiable> attackedSpaces)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerSlideAttack(travelDistance, attackedSpaces);
        }
    }

    public void OnPlayerCompletedSlide()
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerCompletedSlide();
        }
    }

    public void OnPlayerTriggerTrap(Trap trap)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerTriggerTrap(trap);
        }
    }

    public void OnPlayerFallingOffWorld()
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerFallingOffWorld();
        }
    }

    public void OnPlayerArmorValueChanged(MinMaxInt armor)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerArmorValueChanged(armor);
        }
    }

    public void OnPlayerHealthValueChanged(MinMaxInt health)
    {
        foreach (var perk in Perks)
        {
            perk.OnPlayerHealthValueChanged(health);
        }
    }

    public void OnPotionDrank(PotionData potion)
    {
        foreach (var perk in Perks)
        {
            perk.OnPotionDrank(potion);
        }
    }

    public void UpdatePassiveModifierValues()
    {
        // Every total is reset to its neutral value first, so repeated calls never double count.
        // For example, knockback values 1 and 2 total 3, and drop rates 0.5 and 0.8 give 0.4.
        DamageModifierValue = 0;
        KnockbackModifierValue = 0;
        ValunerablityDamageModifierValue = 0;
        MeatRecoveryAmountModifier = 0;
        DropRateModifier = 1;

        foreach (var perk in Perks)
        {
            DamageModifierValue += perk.DamageModifier;
            KnockbackModifierValue += perk.KnockbackModifier;
            ValunerablityDamageModifierValue += perk.ValunerablityDamageModifier;
            MeatRecoveryAmountModifier += perk.MeatRecoveryModifier;
            DropRateModifier *= perk.ModfiedDropRatePercent;
        }
    }

    public void Deposit(PerkData perkData)
    {
        if (perkData == null)
        {
            return;
        }

        // Only collected perks can be deposited. Starting perks and data the player does not hold
        // return with no change.
        var perk = CollectedPerks.FirstOrDefault(p => p.Data == perkData);
        if (perk == null)
        {
            return;
        }

        SpawnPerkNotification(PerkLostNotificationPrefab, perk.Data);

        // Going through Remove means OnRemoved and the recompute both run before the id is stored
        // in ProgressController.
        Remove(perk);
        Singleton<ProgressController>.Instance.StorePerk(perkData.Id);
    }

    public List<PerkData> GetStoredPerks()
    {
        var perksNames = Singleton<ProgressController>.Instance.GetStoredPerks();

        var result = new List<PerkData>();

        foreach(var perkId in perksNames)
        {
            // Stored ids are matched against the enabled pool only. An id with no enabled match
            // makes FirstOrDefault return null, and that null is passed to AddIfUnique.
            result.AddIfUnique(EnabledPerkPool.FirstOrDefault(p => p.Id.Equals(perkId)));
        }

        return result;
    }

    public void ClearStoredPerks()
    {
        Singleton<ProgressController>.Instance.ClearStoredPerks();
    }
}
