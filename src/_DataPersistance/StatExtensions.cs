/*
 * Maps stat names to runtime types so that saved JSON keys can be turned back into objects.
 * GetStatType compares the name against a fixed switch of class names. CreateInstance builds a new
 * object of the matched type through its parameterless constructor. Progress.FromJObject uses
 * GetStatType to decide which saved arrays it can rebuild.
 */
using System;

namespace _DataPersistance {

    public static class StatExtensions {

        /// <summary>
        /// Returns a generic type instance as Stat
        /// </summary>
        public static Stat CreateInstance(this string statName) {
            // An unknown name returns null instead of throwing, so callers must check the result.
            var type = GetStatType(statName);
            if (type == null) {
                return null;
            }

            // The created object is cast to Stat, which throws if the matched type does not derive
            // from Stat.
            return (Stat)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Returns a representation of this class as a runtime <see cref="Type"/> 
        /// </summary>
        public static Type GetStatType(this string statName) {
            // Matching is exact and case-sensitive: "floorfeedbackstat" returns null while
            // "FloorFeedbackStat" returns its type. A new stat class needs its own case here, or
            // its saved entries are skipped on load.
            switch (statName) {
                // nameof keeps each label in step with the class name, so renaming a class changes
                // the key it looks for, and data saved under the old name then falls to the
                // default case.
                case nameof(_DataPersistance.Plunge.CellBlockCompletedStat):
                    return typeof(_DataPersistance.Plunge.CellBlockCompletedStat);

                case nameof(_DataPersistance.Plunge.CellBlockEnteredStat):
                    return typeof(_DataPersistance.Plunge.CellBlockEnteredStat);

                case nameof(_DataPersistance.Plunge.CompletedGameSuccessfullyStat):
                    return typeof(_DataPersistance.Plunge.CompletedGameSuccessfullyStat);

                case nameof(_DataPersistance.Plunge.CompletedGameUnsuccessfully):
                    return typeof(_DataPersistance.Plunge.CompletedGameUnsuccessfully);

                case nameof(_DataPersistance.Plunge.DeathCountStat):
                    return typeof(_DataPersistance.Plunge.DeathCountStat);

                case nameof(_DataPersistance.Plunge.DrinkPotionStat):
                    return typeof(_DataPersistance.Plunge.DrinkPotionStat);

                case nameof(_DataPersistance.Plunge.EnemiesSparedStat):
                    return typeof(_DataPersistance.Plunge.EnemiesSparedStat);

                case nameof(_DataPersistance.Plunge.EnemyKillsStat):
                    return typeof(_DataPersistance.Plunge.EnemyKillsStat);

                case nameof(_DataPersistance.Plunge.EnemyTypeKilledStat):
                    return typeof(_DataPersistance.Plunge.EnemyTypeKilledStat);

                // Keys written by Progress.ToJObject come from GetType().Name, the same simple
                // names these nameof labels produce.
                case nameof(_DataPersistance.FloorFeedbackStat):
                    return typeof(_DataPersistance.FloorFeedbackStat);

                case nameof(_DataPersistance.FloorPairingEndStat):
                    return typeof(_DataPersistance.FloorPairingEndStat);

                case nameof(_DataPersistance.Plunge.FurthestFloorReachedStat):
                    return typeof(_DataPersistance.Plunge.FurthestFloorReachedStat);

                case nameof(_DataPersistance.Plunge.HubFloorEnteredStat):
                    return typeof(_DataPersistance.Plunge.HubFloorEnteredStat);

                case nameof(_DataPersistance.InputRemappingStat):
                    return typeof(_DataPersistance.InputRemappingStat);

                case nameof(_DataPersistance.LastSelectedCharacterStat):
                    return typeof(_DataPersistance.LastSelectedCharacterStat);

                case nameof(_DataPersistance.Plunge.PickupGrabbedStat):
                    return typeof(_DataPersistance.Plunge.PickupGrabbedStat);

                case nameof(_DataPersistance.Plunge.PotionsPickedUpStat):
                    return typeof(_DataPersistance.Plunge.PotionsPickedUpStat);

                case nameof(_DataPersistance.Plunge.RecievedPerkStat):
                    return typeof(_DataPersistance.Plunge.RecievedPerkStat);

                case nameof(_DataPersistance.Plunge.SeenComicStat):
                    return typeof(_DataPersistance.Plunge.SeenComicStat);

                case nameof(_DataPersistance.Plunge.StoredPerksStat):
                    return typeof(_DataPersistance.Plunge.StoredPerksStat);

                case nameof(_DataPersistance.StreakStat):
                    return typeof(_DataPersistance.StreakStat);

                case nameof(_DataPersistance.Plunge.UnlockedStat):
                    return typeof(_DataPersistance.Plunge.UnlockedStat);

                case nameof(_DataPersistance.Plunge.SelectedLocalizationStat):
                    return typeof(_DataPersistance.Plunge.SelectedLocalizationStat);

                // Returning null lets callers skip names that belong to no stat class instead of
                // failing.
                default:
                    return null;
            }
        }
    }
}
