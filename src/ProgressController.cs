/*
 * Records the player's lasting progress as stats kept by ProgressionController: kills, deaths,
 * floors reached and cleared, potions, perks, comics, wins, losses and win streaks. It also
 * decides which characters, potions, perks and cellblocks are unlocked, and shows unlock
 * notifications. Floor and potion events feed the counters. Most changes are only written to disk
 * by SaveProgress, which first turns any newly met unlock rules into UnlockedStat entries. Unlocks
 * can be stored as pending. They count as unlocked only once PendingFullUnlock is cleared, through
 * UnlockPending or the UnlockPendingCellblocks coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _DataPersistance;
using _DataPersistance.Plunge;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ProgressController : Singleton<ProgressController>
{
    public delegate void EnemyDefeatedEventHander();

    public delegate void EnemySparedEventHandler(int count);

    public delegate void ReturnedToHoldingBlocksAfterWin();

    /// <summary>
    /// Demo mode changes which characters and potions are offered, lets comics be skipped, and
    /// makes GameBreakDown wipe progress.
    /// </summary>
    [Header("Demo")] public bool Demo;
    public float Demo_ResetIdleTime = 45;
    public bool Demo_ResetOnIdle;
    public bool Demo_SelectCharacterAtStart = true;

    public bool Demo_HudCharacterSelectionEnabled;
    public bool Demo_SkipComic = true;
    public bool SkipComics;

    /// <summary>
    /// Everything from EnableCheckpoints to DebugGrantPerk except ShouldSkipHub and
    /// FirstPotionNotificationTime is forced to false in Awake outside debug builds, so these only
    /// take effect in development builds.
    /// </summary>
    [Header("Debug")] public bool EnableCheckpoints = true;

    public bool ShouldSkipHub = true; 

    public bool ForceUnlockAllCellblocks;

    public float FirstPotionNotificationTime = 8;

    public bool LeaderBoardEnabled;
    public bool HardModeEnabled;
    public bool AllPotionsUnlocked;
    public bool AllPerksSeen;

    public bool AllCharactersUnlocked;
    public bool DebugGrantPerk;

    /// <summary>
    /// Holds the unlock rules. CheckForNewUnlocks and GetUnlockable read it when turning progress
    /// into UnlockedStat entries.
    /// </summary>
    private UnlockableDefintions _UnlockableDefintions = new UnlockableDefintions();

    /// <summary>
    /// The focus offset, zoom offset, open delay and sequence duration configure the camera pan in
    /// UnlockCellblockSequence. The open delay also sets how long the matching notification waits.
    /// </summary>
    [Header("Cellblock Unlock Sequence")] public Vector3 CellblockUnlockFocusPositionOffset;
    public float CellblockUnlockZoomOffset = -3;
    public float CellblockUnlockDelayBeforeOpen = 1.5f;
    public float CelblockSequenceDuration = 3f;

    public event EnemyDefeatedEventHander OnEnemyDefeated;
    public event EnemySparedEventHandler OnEnemiesSpared;
    public event ReturnedToHoldingBlocksAfterWin OnReturnedToHoldingblocksAfterWin;
    
    private void Awake()
    {
        // Clears the debug overrides so a release build never unlocks content or skips comics
        // because of Inspector values. The Demo flags and ShouldSkipHub are not touched here.
        if (!Debug.isDebugBuild)
        {
            EnableCheckpoints = false;
            SkipComics = false;
            ForceUnlockAllCellblocks = false;
            LeaderBoardEnabled = false;
            HardModeEnabled = false;
            AllPerksSeen = false;
            AllCharactersUnlocked = false;
            DebugGrantPerk = false;
            AllPotionsUnlocked = false;
        }
        
        // Saved progress is loaded first so that UpdateUninitializedUnlockables checks its Id
        // against unlocks already on disk instead of adding duplicates.
        Singleton<ProgressionController>.Instance.LoadProgress();
        UpdateUninitializedUnlockables();
        Singleton<input.remapping.InputRemapController>.Instance.InitKeyboardMapping();
    }

    private void Start()
    {
        // Hooks floor and potion events into the stat counters. This runs in Start so that these
        // singletons are reached after every Awake has run.
        FloorController.Instance.OnNewFloorReached += OnNewFloorReached;
        FloorController.Instance.OnFloorCleared += OnFloorCompleted;
        PotionStore.Instance.PotionUsed += OnPotionUsed;
        PotionStore.Instance.PotionAquired += OnPotionPickedUp;
    }

    public void GameBreakDown()
    {
        // In demo mode each session ends with a full wipe, so the next player starts from the
        // default unlocks.
        if (Demo)
        {
            ResetProgress();
        }
    }

    public bool ShouldSkipComics()
    {
        // SkipComics alone is enough. Without it, comics are skipped only when Demo and
        // Demo_SkipComic are both true, e.g. Demo=true and Demo_SkipComic=false gives false.
        return SkipComics || (Demo && Demo_SkipComic);
    }

    public List<PlayerAvatarData> GetUnlockedPlayerAvatars()
    {
        //Let's check what we've unlocked in game. 
        //First step. Load in all the stats. 
        var unlockedIDs =
            GetFullUnlocks(UnlockableType.Character).Select(s => s.Id).ToList();
        // Disabled avatars are always left out. An enabled one is included if any of these holds:
        // the debug unlock-all flag is set, it is a demo avatar in demo mode, or it has a full
        // (not pending) character unlock.
        var unlockableAvatars = new List<PlayerAvatarData>();
        foreach (var avatar in ActorFactory.Instance.PlayerAvatars)
        {
            if (!avatar.Enabled) continue;

            if (AllCharactersUnlocked)
            {
                unlockableAvatars.Add(avatar);
            }
            else if (Demo && avatar.EnabledInDemo)
            {
                unlockableAvatars.Add(avatar);
            }
            else if (unlockedIDs.Contains(avatar.Id))
            {
                unlockableAvatars.Add(avatar);
            }
        }

        return unlockableAvatars;
    }

    public bool HasPerkBeenUnlocked(string id)
    {
        // A pending perk unlock does not count. Only an UnlockedStat with PendingFullUnlock false
        // and a matching Id returns true.
        return StatMatch<UnlockedStat>(s => !s.PendingFullUnlock && s.Type == UnlockableType.Perk.ToString() && s.Id == id);
    } 
    
    public List<PotionData> GetUnlockedPotions()
    {
        //Let's check what we've unlocked in game. 
        //First step. Load in all the stats. 
        var unlockedIDs =
            GetFullUnlocks(UnlockableType.Potion).Select(s => s.Id).ToList();
        
        var unlockableAvatars = new List<PotionData>();
        // Potions of type Undefined are always skipped. AddIfUnique keeps the result free of
        // repeats even if the same potion comes back more than once.
        foreach (var potion in PotionStore.Instance.GetEnabledPotions())
        {
            if (potion.Type == PotionType.Undefined) continue;

            if (AllPotionsUnlocked)
            {
                unlockableAvatars.AddIfUnique(potion);
            }
            else if (Demo && potion.EnabledInDemo)
            {
                unlockableAvatars.AddIfUnique(potion);
            }
            else if (unlockedIDs.Contains(potion.id))
            {
                unlockableAvatars.AddIfUnique(potion);
            }
        }

        return unlockableAvatars;
    }


    public bool ShouldSkipHubFloor()
    {
        return ShouldSkipHub;
    }

    public bool ShouldHardModeBeUnlocked()
    {
        // Hard mode is available after any recorded win, or through the debug flag.
        return HardModeEnabled || HasGameBeenCompletedSuccessfully();
    }

    public bool HasGameBeenCompletedSuccessfully()
    {
        // A win is known by the mere presence of the stat. OnGameCompletedSuccessfully creates it
        // on the first win.
        return GetStat<CompletedGameSuccessfullyStat>() != null;
    }

    public bool IsCellblockUnlocked(CellBlockType cellblockType)
    {
        //Throws an error if this doesn't exist.
        //Used to make sure we're typing in this thing correctly.
        var _ = CellBlockAssetFactory.Instance[cellblockType];

        // The asset lookup above runs before this check, so a mistyped cellblock fails even when
        // every cellblock is forced open.
        if (ForceUnlockAllCellblocks) return true;

        // Cellblock unlocks are matched by the enum name as a string, so Id must equal
        // cellblockType.ToString() exactly.
        return StatMatch<UnlockedStat>(unlock =>
            unlock.Type == UnlockableType.Cellblock.ToString() && unlock.Id == cellblockType.ToString() &&
            !unlock.PendingFullUnlock);
    }

    public void IncrementCellBlockEntered(CellBlockType type)
    {
        // One CellBlockEnteredStat is kept per cellblock type. The first entry creates it with
        // Count 1, and later entries increment it.
        var cellBlockEnteredStat = GetStat<CellBlockEnteredStat>(s => s.CellBlock == type);
        if (cellBlockEnteredStat != null)
        {
            cellBlockEnteredStat.Count++;
        }
        else
        {
            SubmitStat(new CellBlockEnteredStat
            {
                CellBlock = type,
                Count = 1
            });
        }
    }

    public void IncrementHudFloorEntered()
    {
        var hubFloorEnteredStat = GetStat<HubFloorEnteredStat>();
        if (hubFloorEnteredStat != null)
        {
            hubFloorEnteredStat.Count++;
        }
        else
        {
            SubmitStat(new HubFloorEnteredStat
            {
                Count = 1
            });
        }
    }

    public PlayerAvatars GetLastSelectedCharacter()
    {
        // When nothing has been saved yet, BaseFemale is recorded as the default and returned. The
        // new stat is submitted but not saved to disk.
        var stat = GetStat<LastSelectedCharacterStat>();
        if (stat == null)
        {
            stat = new LastSelectedCharacterStat();
            stat.Character = PlayerAvatars.BaseFemale;
            SubmitStat(stat);
        }

        return stat.Character;
    }

    public void CharacterSelected(PlayerAvatars character)
    {
        // The stat is created if missing, then its Character is overwritten. Nothing is saved
        // here, so the choice persists only when a later SaveProgress runs.
        var stat = GetStat<LastSelectedCharacterStat>();
        if (stat == null)
        {
            stat = new LastSelectedCharacterStat();
            SubmitStat(stat);
        }

        stat.Character = character;
    }

    public void LandedOnHoldingBlocks()
    {
        var completedStat = GetStat<CompletedGameSuccessfullyStat>();

        if (completedStat == null) return;

        // The event fires only after at least one recorded win. A save with no wins returns early
        // above.
        if (completedStat.Count > 0)
        {
            if (OnReturnedToHoldingblocksAfterWin != null) OnReturnedToHoldingblocksAfterWin.Invoke();
        }
    }

    public void SubmitStat(Stat stat, bool forceSave = false)
    {
        AddStat(stat);

        // Without forceSave the stat is only added in memory and waits for the next SaveProgress.
        if (forceSave) SaveProgress();
    }

    public void SubmitStats(List<Stat> stats, bool forceSave = false)
    {
        foreach (var stat in stats)
        {
            AddStat(stat);
        }

        if (forceSave) SaveProgress();
    }

    private void OnNewFloorReached(FloorInfo floor)
    {
        OnFloorReached(CellBlockController.Instance.CurrentCellBlockType, floor.Number);
    }

    /// <summary>
    /// Skips the new stat when any existing stat of type T satisfies match. The forceSave argument
    /// is not used.
    /// </summary>
    private void AddIfUnique<T>(T stat, Predicate<T> match, bool forceSave = false) where T : Stat
    {
        if (!StatMatch(match)) SubmitStat(stat);
    }

    public void Unlock(string id, UnlockableType type, bool pending)
    {
        // Uniqueness is checked by Id alone, ignoring type and pending state, so any existing
        // UnlockedStat with this Id, pending or full, blocks the new one.
        AddIfUnique<UnlockedStat>(new UnlockedStat()
        {
            Type = type.ToString(),
            Id = id,
            PendingFullUnlock = pending
        }, s => s.Id.Equals(id));
    }

    private void UpdateUninitializedUnlockables()
    {
        // Grants every avatar and potion marked UnlockedByDefault as a full unlock. Through
        // Unlock's Id check, repeated calls (Awake, ResetProgress) add nothing new.
        foreach (var avatar in ActorFactory.Instance.PlayerAvatars)
        {
            if (avatar.UnlockedByDefault)
            {
                Unlock(avatar.Id, UnlockableType.Character, false);
            }
        }

        foreach (var potion in PotionStore.Instance.GetEnabledPotions())
        {
            if (potion.UnlockedByDefault)
            {
                Unlock(potion.id, UnlockableType.Potion, false);
            }
        }
    }

    public void OnEnemyKilled(EnemyType type)
    {
        // Listeners are notified before the per-type count changes. The overall kill total is kept
        // separately by IncrementEnemyKillCount.
        if (OnEnemyDefeated != null) OnEnemyDefeated.Invoke();

        var enemyTypeKilledStat = GetStat<EnemyTypeKilledStat>(s => s.Type == type);

        if (enemyTypeKilledStat != null)
        {
            enemyTypeKilledStat.Count++;
        }
        else
        {
            SubmitStat(new EnemyTypeKilledStat()
            {
                Type = type,
                Count = 1
            });
        }
    }

    public void OnGameCompletedSuccessfully(GridPlayerController player)
    {
        OnGameCompletedSuccessfully(player.AvatarData);
    }

    public void OnGameCompletedSuccessfully(PlayerAvatarData avatar)
    {
        var stat = GetStat<CompletedGameSuccessfullyStat>();

        if (stat == null)
        {
            stat = new CompletedGameSuccessfullyStat();
            SubmitStat(stat);
        }

        // Each avatar Id appears at most once in Characters, while Count grows with every win. For
        // example, two wins with the same avatar give one Id and Count 2.
        stat.Characters.AddIfUnique(avatar.Id);
        stat.Count += 1;
        // The streak is updated before saving, so the save includes the new streak count and the
        // queued leaderboard entry.
        UpdateStreak(true);

        SaveProgress();
    }

    public void OnGameCompletedUnsuccessfully()
    {
        // Mirrors the win path: the loss counter grows, the streak ends and progress is saved
        // right away.
        var stat = GetStat<CompletedGameUnsuccessfully>();

        if (stat == null)
        {
            stat = new CompletedGameUnsuccessfully();
            SubmitStat(stat);
        }

        stat.Count += 1;
        UpdateStreak(false);

        SaveProgress();
    }

    /// <summary>
    /// A won run adds one to the current streak, a lost one ends it; either way the streak is queued
    /// for the leaderboard and the queue is uploaded when the leaderboard is on.
    /// </summary>
    private void UpdateStreak(bool won)
    {
        var stat = GetStat<StreakStat>();
        if (stat == null)
        {
            stat = new StreakStat();
            SubmitStat(stat);
        }

        // A run with no active streak opens a new one with a fresh Guid and Count 0. A loss right
        // after that queues a streak of 0 with its end time.
        if (stat.Current == null) stat.Current = new StreakStat.Streak { StreakId = Guid.NewGuid().ToString() };
        if (won) stat.Current.Count++;
        else stat.Current.StreakEndTime = DateTime.Now;

        // Removing older entries with the same StreakId keeps exactly one queued entry per streak.
        // For example, wins at Count 1 and then 2 leave only the Count 2 entry, and a following
        // loss replaces it with the ended one.
        stat.PendingServerUpdates.RemoveAll(s => s.StreakId == stat.Current.StreakId);
        stat.PendingServerUpdates.Add(stat.Current);
        // Clearing Current after a loss makes the next run start a new streak with a new Id. The
        // ended streak stays in PendingServerUpdates.
        if (!won) stat.Current = null;

        // ToList hands the scoreboard a separate list object, so later Add/RemoveAll calls on the
        // queue do not change what was passed.
        if (LeaderBoardEnabled) ScoreBoardController.Instance.UpdatePlayerStreak(stat.PendingServerUpdates.ToList());
    }

    public void OnCellBlockCompleted(CellBlockType cellBlockType)
    {
        var stat = GetStat<CellBlockCompletedStat>(c => c.CellBlock == cellBlockType);
        // Only the first completion of each cellblock is recorded, and that one is saved
        // immediately through forceSave.
        if (stat == null)
        {
            SubmitStat(new CellBlockCompletedStat()
            {
                CellBlock = cellBlockType
            }, true);
        }
    }

    public void OnFloorReached(CellBlockType cellBlockType, int floorNumber)
    {
        var stat = GetStat<FurthestFloorReachedStat>(c => c.CellBlock == cellBlockType);
        if (stat == null)
        {
            SubmitStat(new FurthestFloorReachedStat()
            {
                CellBlock = cellBlockType,
                FloorNumberReached = floorNumber
            });
        }
        else
        {
            // Keeps the highest floor ever reached. For example, stored 5 and reached 3 leaves 5,
            // while reached 7 stores 7.
            if (stat.FloorNumberReached < floorNumber) stat.FloorNumberReached = floorNumber;
        }
    }

    public void OnFloorCompleted(FloorInfo floor, bool skipped = false)
    {
        // Runs for every cleared floor. The skipped argument does not change what is counted.
        IncrementSparedEnemies(floor);
        IncrementFloorClearCount(floor);
    }

    private void IncrementSparedEnemies(FloorInfo floor)
    {
        // Enemies not in their dying state when the floor clears count as spared. This is a
        // deferred query, evaluated once for the event count and again in the loop below.
        var sparedEnemies = floor.Enemies.Where(e => !e.IsDieing());

        if (OnEnemiesSpared != null) OnEnemiesSpared.Invoke(sparedEnemies.Count());

        var sparedEnemiesStat = GetStat<EnemiesSparedStat>();
        if (sparedEnemiesStat == null)
        {
            sparedEnemiesStat = new EnemiesSparedStat();
            SubmitStat(sparedEnemiesStat);
        }

        foreach (var enemyController in sparedEnemies)
        {
            // The lifetime counter rises by one per spared enemy, for example 3 spared on a floor
            // add 3.
            sparedEnemiesStat.Count++;
            //Counting enemies spared for session stat as we may not save the game at this point (if you fail after this point things that should be updated wont be.
            SessionController.Instance.CurrentSession.AddStat(new EnemySparedSessionStat
            {
                EnemyType = enemyController.Metadata.EnemyType
            });
        }
    }

    private void IncrementFloorClearCount(FloorInfo floor)
    {
        // Clears and deaths share one FloorPairingEndStat per floor pairing name. Each counter
        // starts at 1 only when its event is the first one recorded for that pairing.
        var floorPairingName = floor.SeedInfo.FloorParingData.name;

        var floorPairingEnded = GetStat<FloorPairingEndStat>(e => e.PairingName.Equals(floorPairingName));

        if (floorPairingEnded != null)
        {
            floorPairingEnded.ClearCount++;
        }
        else
        {
            SubmitStat(new FloorPairingEndStat
            {
                PairingName = floorPairingName,
                ClearCount = 1
            });
        }
    }

    private void IncrementFloorDeathCount(FloorInfo floor)
    {
        // A death outside any floor still counts toward the total death count, but no floor
        // pairing is charged.
        if (floor == null) return;

        var floorPairingName = floor.SeedInfo.FloorParingData.name;

        var floorPairingEnded = GetStat<FloorPairingEndStat>(e => e.PairingName.Equals(floorPairingName));

        if (floorPairingEnded != null)
        {
            floorPairingEnded.DeathCount++;
        }
        else
        {
            SubmitStat(new FloorPairingEndStat
            {
                PairingName = floorPairingName,
                DeathCount = 1
            });
        }
    }

    private void IncrementTotalDeathCount()
    {
        var totalDeathCount = GetStat<DeathCountStat>();
        if (totalDeathCount != null)
        {
            totalDeathCount.Count++;
        }
        else
        {
            SubmitStat(new DeathCountStat
            {
                Count = 1
            });
        }
    }

    public void IncrementPickupGrabbed(PickupBase pickup)
    {
        var type = pickup.PickupItemType;

        var pickupGrabbedStat = GetStat<PickupGrabbedStat>(s => s.Type == type);
        if (pickupGrabbedStat != null)
        {
            pickupGrabbedStat.Count++;
        }
        else
        {
            SubmitStat(new PickupGrabbedStat
            {
                Type = type,
                Count = 1
            });
        }
    }

    public void IncrementEnemyKillCount()
    {
        var enemyKillsStat = GetStat<EnemyKillsStat>();
        if (enemyKillsStat != null)
        {
            enemyKillsStat.Count++;
        }
        else
        {
            SubmitStat(new EnemyKillsStat
            {
                Count = 1
            });
        }
    }

    public void OnPlayerDeath()
    {
        // The total is counted first, then the current floor pairing, and progress is saved at
        // once so the death is stored.
        IncrementTotalDeathCount();
        IncrementFloorDeathCount(FloorInfo.Current);
        SaveProgress();
    }

    public void OnPotionPickedUp()
    {
        var potionPickupsStat = GetStat<PotionsPickedUpStat>();
        if (potionPickupsStat != null)
        {
            potionPickupsStat.Count++;
        }
        else
        {
            SubmitStat(new PotionsPickedUpStat
            {
                Count = 1
            });
            // The first-potion notification fires only when the stat is created, so it appears on
            // the first pickup ever recorded and never again unless progress is reset.
            NotificationController.Instance.AddNotification(NotificationController.NotifcationType.FirstPotion, null,FirstPotionNotificationTime);
        }
    }

    public void OnPotionUsed(PotionData potion)
    {
        // Potion uses are counted per potion Name, with one DrinkPotionStat for each name.
        var potionUseStat = GetStat<DrinkPotionStat>(s => s.PotionName.Equals(potion.Name));
        if (potionUseStat != null)
        {
            potionUseStat.Count++;
        }
        else
        {
            SubmitStat(new DrinkPotionStat
            {
                PotionName = potion.Name,
                Count = 1
            });
        }
    }

    public void OnPerkRecieved(PerkData perk)
    {
        // Perks received are counted per PerkName, with one RecievedPerkStat for each name.
        var potionUseStat = GetStat<RecievedPerkStat>(s => s.PerkName.Equals(perk.PerkName));
        if (potionUseStat != null)
        {
            potionUseStat.Count++;
        }
        else
        {
            SubmitStat(new RecievedPerkStat
            {
                PerkName = perk.PerkName,
                Count = 1
            });
        }
    }

    public List<string> GetStoredPerks()
    {
        var stat = GetStat<StoredPerksStat>();
        // With no stat yet, a new empty list is returned that is not stored anywhere.
        if (stat == null) return new List<string>();

        return stat.Perks;
    }

    public void StorePerk(string perkName)
    {
        var stat = GetStat<StoredPerksStat>();
        if (stat != null)
        {
            // A perk name is stored at most once. Every change to the stored perks is saved
            // immediately below.
            stat.Perks.AddIfUnique(perkName);
        }
        else
        {
            SubmitStat(new StoredPerksStat()
            {
                Perks = new List<string>()
                {
                    perkName
                }
            });
        }

        SaveProgress();
    }

    public void ClearStoredPerks()
    {
        var stat = GetStat<StoredPerksStat>();
        if (stat != null)
        {
            // When no stat exists, an empty one is created so the saved state matches a cleared
            // list.
            stat.Perks.Clear();
        }
        else
        {
            SubmitStat(new StoredPerksStat()
            {
                Perks = new List<string>()
            });
        }

        SaveProgress();
    }

    public void RemoveStoredPerk(string perkName)
    {
        var stat = GetStat<StoredPerksStat>();
        if (stat != null)
        {
            // SafeRemove is given the name. If no stat exists yet, an empty one is created
            // instead, and progress is saved either way.
            stat.Perks.SafeRemove(perkName);
        }
        else
        {
            SubmitStat(new StoredPerksStat()
            {
                Perks = new List<string>()
            });
        }

        SaveProgress();
    }

    public void ViewComic(string comicName)
    {
        var stat = ProgressController.Instance.GetStat<SeenComicStat>(seenComicStat => seenComicStat.ComicName == comicName);
        // Each comic name is recorded once, no matter how often it is viewed.
        if (stat == null)
        {
            SubmitStat(new SeenComicStat
            {
                ComicName = comicName
            });
        }
    }

    public void ResetProgress()
    {
        Singleton<ProgressionController>.Instance.Clear();
        UpdateUninitializedUnlockables();
        // Passing false skips ProcessAnyNewUnlockables, so only the default unlocks from the line
        // above are saved after the wipe.
        SaveProgress(false);
    }

    public void SaveProgress(bool processUnlockables = true)
    {
        if (processUnlockables)
        {
            // Unlock rules are checked against the latest stats before writing, so any unlock they
            // produce is part of the same save.
            ProcessAnyNewUnlockables();
        }

        Singleton<ProgressionController>.Instance.SaveProgress();
    }

    public void ProcessAnyNewUnlockables()
    {
        foreach (var unlock in _UnlockableDefintions.CheckForNewUnlocks())
        {
            Debug.Log($"Unlock {(unlock.AddToPending ? "(pending)" : "")} {unlock.Id}");
            // No duplicate check is made here. Each entry returned by CheckForNewUnlocks becomes a
            // new UnlockedStat, pending or full according to AddToPending.
            SubmitStat(new UnlockedStat
            {
                Id = unlock.Id,
                Type = unlock.UnlockableType.ToString(),
                PendingFullUnlock = unlock.AddToPending
            });

            // Pending unlocks stay silent. Their notification is shown later by UnlockPending or
            // UnlockPendingCellblocks.
            if (!unlock.AddToPending && unlock.ShownNotificationOnUnlock) PushNotification(unlock);
        }
    }

    public IEnumerator UnlockPendingCellblocks()
    {
        var pendingUnlocks = GetPendingUnlocks(UnlockableType.Cellblock);
        // Works through the pending cellblocks one at a time. A cellblock with a notification
        // plays its full camera sequence before the next one starts.
        foreach (var unlockStat in pendingUnlocks)
        {
            var unlock = _UnlockableDefintions.GetUnlockable(unlockStat.Id, UnlockableType.Cellblock);
            if (unlock.ShownNotificationOnUnlock)
            {
                // The notification coroutine runs alongside the sequence with the same open delay,
                // so it appears as the entrance tile begins to open.
                StartCoroutine(PushNotification(CellblockUnlockDelayBeforeOpen, unlock));
                var cellType = (CellBlockType) Enum.Parse(typeof(CellBlockType), unlockStat.Id);
                yield return UnlockCellblockSequence(cellType);
            }

            // The pending flag is cleared whether or not a sequence played, and everything is
            // saved once after the loop.
            unlockStat.PendingFullUnlock = false;
        }

        SaveProgress();
    }

    private IEnumerator UnlockCellblockSequence(CellBlockType cellblockType)
    {
        //Throws an error if this doesn't exist.
        //Used to make sure we're typing in this thing correctly.
        var _ = CellBlockAssetFactory.Instance[cellblockType];

        //Find the correct cellblock entrance tile
        var entranceTile = FloorController.Instance.CurrentFloor.GetComponentsInChildren<CellBlockEntranceTile>()
            .FirstOrDefault(c => c.CellBlockToEnter == cellblockType);

        if (entranceTile != null)
        {
            //Open it up
            entranceTile.Unlock(CellblockUnlockDelayBeforeOpen);
            CameraStateController.Instance.StartFocusing(entranceTile.transform, CellblockUnlockFocusPositionOffset);
            CameraStateController.Instance.SetFocusZoomOffset(CellblockUnlockZoomOffset);
            // The camera stays on the tile for CelblockSequenceDuration seconds. It is then
            // released and its zoom reset, so gameplay framing returns to normal.
            yield return new WaitForSeconds(CelblockSequenceDuration);
            CameraStateController.Instance.StopFocusing(entranceTile.transform);
            CameraStateController.Instance.ResetFocusZoomOffset();
        }
    }

    public void UnlockPending(string id, UnlockableType type)
    {
        Debug.Log("Fully unlocked pending " + id);
        // Both a pending stat and a matching definition are required. If either lookup returns
        // null, nothing changes and nothing is saved, although the log line above has already been
        // written.
        var pendingUnlock = GetPendingUnlock(type, id);
        var unlockable = _UnlockableDefintions.GetUnlockable(id, type);
        if (pendingUnlock == null || unlockable == null) return;

        if (unlockable.ShownNotificationOnUnlock)
        {
            PushNotification(unlockable);
        }

        // Clearing the flag turns the pending entry into a full unlock, so GetFullUnlocks and the
        // other unlock checks now count it.
        pendingUnlock.PendingFullUnlock = false;
        SaveProgress();
    }

    public UnlockedStat GetPendingUnlock(UnlockableType unlockableType, string id)
    {
        return GetStat<UnlockedStat>(s =>
            s.PendingFullUnlock && s.Type == unlockableType.ToString() && s.Id == id);
    }

    public List<UnlockedStat> GetPendingUnlocks(UnlockableType unlockableType)
    {
        // Returns every pending unlock of the given type. Type is compared as the enum's string
        // name.
        return GetStats<UnlockedStat>(s =>
            s.PendingFullUnlock && s.Type == unlockableType.ToString());
    }

    public List<UnlockedStat> GetFullUnlocks(UnlockableType unlockableType)
    {
        // Full unlocks are those with PendingFullUnlock false. Pending ones are left out.
        return GetStats<UnlockedStat>(s => !s.PendingFullUnlock && s.Type == unlockableType.ToString());
    }

    public bool IsPlayerAvatarUnlocked(PlayerAvatarData avatar)
    {
        //First let's check if it's a fully unlocked character
        return StatMatch<UnlockedStat>(s =>
            s.Type == UnlockableType.Character.ToString() && !s.PendingFullUnlock && s.Id == avatar.Id);
    }

    private IEnumerator PushNotification(float delay, UnlockableDefintions.Unlockable unlock)
    {
        // Waits the given seconds, then shows the same notification as the immediate overload.
        yield return new WaitForSeconds(delay);
        PushNotification(unlock);
    }

    private void PushNotification(UnlockableDefintions.Unlockable unlock)
    {
        // Picks the notification builder by unlock type. Any other type returns without a
        // notification.
        switch (unlock.UnlockableType)
        {
            case UnlockableType.Cellblock:
                PushCellblockUnlockNotification(unlock);
                break;
            case UnlockableType.Character:
                PushCharacterUnlockNotification(unlock);
                break;
            case UnlockableType.Perk:
                PushPerkUnlockNotification(unlock);
                break;
            case UnlockableType.Potion:
                PushPotionUnlockNotification(unlock);
                break;
            default:
                return;
        }
    }

    private void PushCellblockUnlockNotification(UnlockableDefintions.Unlockable unlock)
    {
        // Enum.Parse requires the Id to be an exact CellBlockType name, and each cellblock's own
        // notification module from its assets is used.
        var cellblockType = (CellBlockType) Enum.Parse(typeof(CellBlockType), unlock.Id);
        var notificationModule = CellBlockAssetFactory.Instance[cellblockType].CellBlockNotification;
        var notificationParams = new JObject()
        {
            {"Text", Singleton<localization.PlungeTextController>.Instance.GetOther("notification.unlocked").text }
        };
        PushUnlockNotification(notificationModule, notificationParams);
    }

    private void PushCharacterUnlockNotification(UnlockableDefintions.Unlockable unlock)
    {
        var notificationModule = NotificationController.Instance.CharacterUnlockNotificationPrefab;
        var notificationParams = new JObject()
        {
            {"UnlockableId", unlock.Id}
        };
        PushUnlockNotification(notificationModule, notificationParams);
    }

    private void PushPotionUnlockNotification(UnlockableDefintions.Unlockable unlock)
    {
        // Potions and perks are found among the enabled ones only. If no match is found, no
        // notification or sound is produced.
        var potion = PotionStore.Instance.GetEnabledPotions().FirstOrDefault(p => p.id == unlock.Id);
        if(potion == null) return;
        var notificationModule = NotificationController.Instance.UnlockedPotionNotificationPrefab;
        var notificationParams = new JObject()
        {
            {"PotionType", potion.Type.ToString()}
        };
        PushUnlockNotification(notificationModule, notificationParams);
    }

    private void PushPerkUnlockNotification(UnlockableDefintions.Unlockable unlock)
    {
        var perk = PerkStore.Instance.EnabledPerkPool.FirstOrDefault(p => p.Id == unlock.Id);
        if(perk == null) return;
        var notificationModule = NotificationController.Instance.PerkUnlockNoticiationPrefab;
        var notificationParams = new JObject()
        {
            {"PerkId", perk.Id}
        };
        PushUnlockNotification(notificationModule, notificationParams);
    }

    private void PushUnlockNotification(NotificationItemModule notificationItemPrefab, JObject parameters)
    {
        //Push notification
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiUnlock);
        // Every unlock notification plays the same unlock sound and is queued with a time argument
        // of 0.
        NotificationController.Instance.AddNotification(notificationItemPrefab, parameters, 0f);
    }

    /// <summary>
    /// All stat access below goes straight to ProgressionController, the single store that
    /// LoadProgress, Clear and SaveProgress work on.
    /// </summary>
    public T GetStat<T>() where T : Stat
    {
        return ProgressionController.Instance.GetStat<T>();
    }

    public List<T> GetStats<T>() where T : Stat
    {
        return ProgressionController.Instance.GetStats<T>();
    }
    
    public List<T> GetStats<T>(Predicate<T> query) where T : Stat
    {
        return ProgressionController.Instance.GetStats<T>(query);
    }

    public T GetStat<T>(Predicate<T> query) where T : Stat
    {
        return ProgressionController.Instance.GetStat(query);
    }

    public bool StatMatch<T>(Predicate<T> query) where T : Stat
    {
        return ProgressionController.Instance.StatMatch(query);
    }

    public void AddStat<T>(T stat) where T : Stat
    {
        ProgressionController.Instance.AddStat(stat);
    }
}
