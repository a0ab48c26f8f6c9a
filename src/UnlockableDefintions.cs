/*
 * Builds a fixed catalogue of unlockable cell blocks, characters, potions and perks, each paired
 * with a condition over recorded progression stats, and reports which of them have become
 * eligible. The constructor only stores the conditions as lambdas, so they are evaluated each time
 * CheckForNewUnlocks runs. That method skips any entry already matched by an UnlockedStat, and in
 * demo mode any entry not allowed in the demo, then returns those whose condition now holds.
 * Conditions read ProgressionController.Instance, while the unlock records and the demo flag come
 * from Singleton<ProgressController>.Instance, so both must exist before a check. Nothing here
 * records the result, so an eligible entry keeps being returned until an UnlockedStat for it is
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _DataPersistance;
using _DataPersistance.Plunge;
using UnityEngine;

public class UnlockableDefintions {
    /// <summary>
    /// Insertion order is the order in which CheckNewUnlocks evaluates entries and returns them.
    /// GetUnlockable takes the first match, so a repeated Id and type pair would hide the later
    /// entry.
    /// </summary>
    public List<Unlockable> PossibleUnlocks;

    public UnlockableDefintions() {
        PossibleUnlocks = new List<Unlockable>();




        // This is the only entry that sets CanBeUnlockdedInDemo, so in demo mode it is the only
        // one CheckNewUnlocks can return. Its Id is the enum name, "IronBlocks", which is the
        // string AlreadyUnlocked compares against stored records.
        PossibleUnlocks.Add(new Unlockable() {
            Id = CellBlockType.IronBlocks.ToString(),
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Cellblock,
            CanBeUnlockdedInDemo = true,
            UnlockingCondition = () => ProgressionController.Instance.StatMatch<CellBlockCompletedStat>(p => p.CellBlock == CellBlockType.Tutorial)
        });

        // Cell blocks form a chain: finishing Tutorial opens IronBlocks, IronBlocks opens
        // MadBlocks, and MadBlocks opens VoidBlocks.
        PossibleUnlocks.Add(new Unlockable() {
            Id = CellBlockType.MadBlocks.ToString(),
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Cellblock,
            UnlockingCondition = () => ProgressionController.Instance.StatMatch<CellBlockCompletedStat>(p => p.CellBlock == CellBlockType.IronBlocks)
        });

        PossibleUnlocks.Add(new Unlockable() {
            Id = CellBlockType.VoidBlocks.ToString(),
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Cellblock,
            UnlockingCondition = () => ProgressionController.Instance.StatMatch<CellBlockCompletedStat>(p => p.CellBlock == CellBlockType.MadBlocks)
        });

        // This uses the same condition as the IronBlocks entry, so completing the tutorial makes
        // both eligible in a single check.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "billiemale",
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Character,
            UnlockingCondition = () => ProgressionController.Instance.StatMatch<CellBlockCompletedStat>(p => p.CellBlock == CellBlockType.Tutorial)

        });
        // Each of these three characters needs floor 14 or higher in its own cell block. The
        // comparison is >=, so reaching exactly floor 14 is enough.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "bellow",
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Character,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.IronBlocks, 14)

        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "nox",
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Character,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.MadBlocks, 14),

        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "chant",
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Character,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.VoidBlocks, 14),
        });
        // Drinks are summed across every DrinkPotionStat. pot_backwash uses the same total with a
        // threshold of 35, so it always qualifies before this one.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "mortar",
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Character,
            UnlockingCondition = () => CheckPotionDrinkCount(75),
        });
        // A single EnemiesSparedStat must reach 100. pot_theif uses the same check at 50.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "crook",
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Character,
            UnlockingCondition = () => CheckedSparedCount(100),
        });
        // This needs all seven other playable characters, including billiefemale, to appear in a
        // successful completion.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "warden",
            ShownNotificationOnUnlock = true,
            AddToPending = true,
            UnlockableType = UnlockableType.Character,
            UnlockingCondition = () => ShouldUnlockWarden(),
        });

        // Potions, like perks, set AddToPending to false, unlike cell blocks and characters. Most
        // floor-based potions use floors 9, 19 or 29 of one block.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_shimmer",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.VoidBlocks, 9),
        });

        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_slimeskin",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.VoidBlocks, 19),
        });

        // This needs a DeathCountStat whose Count is at least 80.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_ghost",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => ProgressionController.Instance.StatMatch<DeathCountStat>(stat => stat.Count >= 80),
        });


        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_stoneskin",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.MadBlocks, 19),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_poison",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.IronBlocks, 9),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_blind",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckEnemiesKilled(EnemyType.Luminater, 30),
        });


        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_confusion",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.MadBlocks, 9),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_dejabrew",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => ProgressionController.Instance.StatMatch<HubFloorEnteredStat>(stat => stat.Count >= 25),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_alphasweat",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckEnemiesKilled(EnemyType.Alpha, 40)
        });
        // Unlike the other potions, this reads through Singleton<ProgressController>, the same
        // accessor CheckNewUnlocks uses, and needs one EnemyKillsStat with at least 200.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_whirlwind",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => Singleton<ProgressController>.Instance.StatMatch<EnemyKillsStat>(stat => stat.Count >= 200)
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_regen",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.MadBlocks, 29),
        });
        // Armor and health pickups are added together. For example, 40 armor and 35 health pickups
        // make 75 and unlock this potion.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_feast",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckPickupGrabbedCount(75, PickupItemType.Armor, PickupItemType.Health)
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_leech",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.VoidBlocks, 29),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_backwash",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckPotionDrinkCount(35),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_ranged",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.IronBlocks, 29),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_float",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckFloorReached(CellBlockType.IronBlocks, 19),
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "pot_theif",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Potion,
            UnlockingCondition = () => CheckedSparedCount(50),
        });

        // Each perk needs the named character to appear in a CompletedGameSuccessfullyStat.
        // "billiefemale" has no character entry in this list.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "life_sentence",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("billiefemale"),
        });



        PossibleUnlocks.Add(new Unlockable() {
            Id = "hardened_criminal",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("billiemale")
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "forgery",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("bellow")
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "snake_biting",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("nox")
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "blinking",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("chant")

        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "free_refills",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("mortar")
        });
        PossibleUnlocks.Add(new Unlockable() {
            Id = "sticky_fingers",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("crook")
        });


        // Warden is only unlocked once the seven other characters have finished, so this perk
        // comes after all of those.
        PossibleUnlocks.Add(new Unlockable() {
            Id = "impatience",
            ShownNotificationOnUnlock = true,
            AddToPending = false,
            UnlockableType = UnlockableType.Perk,
            UnlockingCondition = () => HasCharacterFinishedGame("warden")
        });



    }

    /// <summary>
    /// Type and count must match within one stat record. Unlike CheckPickupGrabbedCount, counts are
    /// not added across records.
    /// </summary>
    bool CheckEnemiesKilled(EnemyType type, int count) {
        return ProgressionController.Instance.StatMatch<EnemyTypeKilledStat>(stat => stat.Type == type && stat.Count >= count);
    }

    /// <summary>
    /// The check passes once any record for the given block has FloorNumberReached at or above the
    /// threshold.
    /// </summary>
    bool CheckFloorReached(CellBlockType type, int floor) {
        return ProgressionController.Instance.StatMatch<FurthestFloorReachedStat>(stat => stat.CellBlock == type && stat.FloorNumberReached >= floor);
    }

    /// <summary>
    /// Only records whose Type is one of the listed pickup types are summed. With no types given
    /// the sum is 0, so the check passes only when count is 0 or less.
    /// </summary>
    bool CheckPickupGrabbedCount(int count, params PickupItemType[] pickupItemTypes) {
        var wanted = pickupItemTypes.ToList();
        return ProgressionController.Instance.GetStats<PickupGrabbedStat>(stat => wanted.Contains(stat.Type)).Sum(stat => stat.Count) >= count;
    }

    /// <summary>
    /// Records of every kind are summed, so drinks of any potion count toward the threshold.
    /// </summary>
    bool CheckPotionDrinkCount(int count) {
        return ProgressionController.Instance.GetStats<DrinkPotionStat>().Sum(s => s.Count) >= count;
    }

    /// <summary>
    /// One EnemiesSparedStat must reach the count on its own; values are not summed.
    /// </summary>
    bool CheckedSparedCount(int count) {
        return ProgressionController.Instance.StatMatch<EnemiesSparedStat>(stat => stat.Count >= count);
    }

    /// <summary>
    /// Returns false at the first character that has not finished. The order of the checks changes
    /// only how many stat lookups run, not the result.
    /// </summary>
    bool ShouldUnlockWarden() {
        if (!HasCharacterFinishedGame("billiefemale"))
            return false;
        if (!HasCharacterFinishedGame("billiemale"))
            return false;
        if (!HasCharacterFinishedGame("bellow"))
            return false;
        if (!HasCharacterFinishedGame("nox"))
            return false;
        if (!HasCharacterFinishedGame("chant"))
            return false;
        if (!HasCharacterFinishedGame("mortar"))
            return false;
        if (!HasCharacterFinishedGame("crook"))
            return false;
        return true;
    }

    /// <summary>
    /// A single successful completion record whose Characters collection contains the exact name is
    /// enough.
    /// </summary>
    bool HasCharacterFinishedGame(string character) {
        return ProgressionController.Instance.StatMatch<CompletedGameSuccessfullyStat>(p => p.Characters.Contains(character));
    }

    /// <summary>
    /// Returns null when no entry matches both the Id and the type.
    /// </summary>
    public Unlockable GetUnlockable(string id, UnlockableType type) {
        return PossibleUnlocks.FirstOrDefault(u => u.Id == id && u.UnlockableType == type);
    }

    /// <summary>
    /// Re-evaluates every remaining entry's condition on each call, since nothing is cached between
    /// calls.
    /// </summary>
    public List<Unlockable> CheckForNewUnlocks() {
        return CheckNewUnlocks(PossibleUnlocks);
    }

    List<Unlockable> CheckNewUnlocks(List<Unlockable> unlockables) {
        Debug.Log("Checking for new unlocks");
        // The unlock records are fetched once, before the loop, and reused for every entry.
        var unlockStats = Singleton<ProgressController>.Instance.GetStats<UnlockedStat>();
        List<Unlockable> unlockedPegs = new List<Unlockable>();
        foreach (var possibleUnlock in unlockables) {
            // The already-unlocked test runs before the demo gate and the condition, so conditions
            // of recorded entries are never invoked.
            if (!AlreadyUnlocked(unlockStats, possibleUnlock)) {
                if (Singleton<ProgressController>.Instance.Demo && !possibleUnlock.CanBeUnlockdedInDemo)
                    continue;

                if (possibleUnlock.UnlockingCondition()) {
                    unlockedPegs.Add(possibleUnlock);
                }
            }
        }

        return unlockedPegs;
    }

    /// <summary>
    /// Compares the stored Type string with the enum's name and the Id exactly. For example, a
    /// record with Type "Potion" and Id "pot_ghost" matches the pot_ghost entry.
    /// </summary>
    public bool AlreadyUnlocked(List<UnlockedStat> unlocks, Unlockable unlockable) {
        return unlocks.Any(unlock => unlock.Type.Equals(unlockable.UnlockableType.ToString()) && unlock.Id.Equals(unlockable.Id));
    }

    /// <summary>
    /// A plain data holder: the entries above set its fields through object initializers, and
    /// CheckNewUnlocks reads them.
    /// </summary>
    public class Unlockable {
        public string Id;
        public UnlockableType UnlockableType;
        /// <summary>
        /// CheckNewUnlocks invokes this directly with no null check, and every entry above supplies
        /// one.
        /// </summary>
        public Func<bool> UnlockingCondition;
        public bool AddToPending;
        public bool CanBeUnlockdedInDemo;
        public bool ForceSafe;
        /// <summary>
        /// This defaults to true, and every entry above also sets it to true explicitly.
        /// </summary>
        public bool ShownNotificationOnUnlock = true;
    }
}
