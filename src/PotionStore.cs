/*
 * Holds the run's potion state: the held potion and its remaining drinks, the revealed types and a
 * per-session pool. It also builds the DOTween animations for picking up, dropping and drinking.
 * SetupPotionSessionPool draws one potion per category from nested randomizers registered in
 * Start, and GetRandom then draws from that pool through a lazily built randomizer that Reset
 * discards. Picking up swaps the held potion and throws the old one onto the player's last tile.
 * Drinking spends a charge and flies a bottle to the player, then reveals the type, applies its
 * status and raises PotionUsed.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PotionStore : Singleton<PotionStore>
{
    // Misc
    public List<PotionType> RevealedPotions = new List<PotionType>();

    /// <summary>
    /// Filled by SetupPotionSessionPool with one draw per category and read by GetRandom.
    /// </summary>
    public List<PotionData> SessionPotionPool = new List<PotionData>();
    public PotionData LastPotionUsed;
    public bool AllRevealed;
    /// <summary>
    /// Built on the first GetRandom call from a snapshot of SessionPotionPool; Reset sets it to
    /// null so the next call rebuilds it.
    /// </summary>
    public FilteredRandom<PotionData> PotionRandomizer;
    public List<PotionData> PotionAssets;

    public PotionData HeldPotion;
    /// <summary>
    /// Charges left on HeldPotion; each drink subtracts one and the potion is cleared at zero or
    /// below.
    /// </summary>
    public int HeldPotionDrinkCount = 1;
    public float RevealNotificationDuration = 3f;

    [Header("Pickup/Drop effects")]
    public Transform MovingPotionUiPrefab;
    public Transform MovingPotionWorldPrefab;
    public int AnimationJumpHeight = 6;
    public Vector2 PickupPotionDeltaSize;
    public float PickupItemAnimationDuration = 0.55f;
    public Ease DropEase;

    [Header("Use Animation")]
    public Ease UsePotionEase;
    public float UsePotionJumpDuration = 0.5f;
    public int UseAnimationJumpHeight = 3;
    public float RevealPotionSequenceTime = 1f;
    public float DrinkPotionCooldown = 1f;
    /// <summary>
    /// Seconds until another drink is allowed; set by UsePotion and counted down in Update.
    /// </summary>
    private float _DrinkPotionCooldownTime;

    /// <summary>
    /// Filled in Start, so SetupPotionSessionPool must run after Start or it produces an empty
    /// pool.
    /// </summary>
    private List<PotionSessionSetRandomizer> _PotionSessionRandomizers = new List<PotionSessionSetRandomizer>();

    public Color DefensiveColor;
    public Color OffensiveColor;
    public Color RecoveryColor;
    public Color UtilityColor;
    public Color NegativeColor;

    public delegate void OnPotionAquiredEventsHandler();

    public event OnPotionAquiredEventsHandler PotionAquired;

    public delegate void OnPotionUsedEventHandler(PotionData potion);

    public event OnPotionUsedEventHandler PotionUsed;

    public delegate void OnPotionRevealedEventHander(PotionType potiontype);

    public event OnPotionRevealedEventHander PotionRevealed;

    /// <summary>
    /// True from a pickup until the flying bottle reaches the inventory slot.
    /// </summary>
    public bool BottleInTransit;

    private void Start()
    {
        MessageController.StartListening("GivePotion", GivePotionListener);

        // One randomizer per category, so each session pool gets one draw from each of these five
        // categories.
        _PotionSessionRandomizers.Add(new PotionSessionSetRandomizer(PotionCategory.Defensive));
        _PotionSessionRandomizers.Add(new PotionSessionSetRandomizer(PotionCategory.Negative));
        _PotionSessionRandomizers.Add(new PotionSessionSetRandomizer(PotionCategory.Offensive));
        _PotionSessionRandomizers.Add(new PotionSessionSetRandomizer(PotionCategory.Recovery));
        _PotionSessionRandomizers.Add(new PotionSessionSetRandomizer(PotionCategory.Utility));
    }

    public void GivePotionListener(params object[] args)
    {
        FloorInfo floor = Singleton<FloorController>.Instance.CurrentFloor;
        PotionType potion;
        // An optional first argument names the type as a string; Enum.Parse throws on a name that
        // is not a PotionType member, and with no arguments a random session potion is used.
        if (args.Length > 0)
        {
            potion = (PotionType)System.Enum.Parse(typeof(PotionType), (string)args[0]);
        }
        else
        {
            potion = GetRandom().Type;
        }

        //Spawn a potion on a random empty tile
        var emptyTiles = floor.Tiles.Where(t => t.CanMoveInto(Direction.None, true)).ToList();
        TileBase tile = emptyTiles.PickRandom();

        // With no qualifying tile nothing is spawned.
        if (tile != null)
        {
            ActorFactory.Instance.SpawnPotionPickup(potion, tile);
        }
    }

    public void SetupPotionSessionPool()
    {
        SessionPotionPool.Clear();

        foreach (var r in _PotionSessionRandomizers)
        {
            // Init may rebuild the category's randomizer from the current unlocks before Next
            // draws from it.
            r.Init();

            var next = r.Next();
            SessionPotionPool.AddIfUnique(next);
        }

        UnityEngine.Debug.Log("Seeded Potions: " + string.Join(", ", SessionPotionPool.Select(s => s.Name)));
    }

    public void UsePotion()
    {
        // The cooldown starts only when a drink actually begins, so rejected presses do not
        // restart it.
        if (!CanActivateHeldPotion()) return;
        UsePotionSequence(HeldPotion);
        _DrinkPotionCooldownTime = DrinkPotionCooldown;
    }

    public void RevealAllPotions()
    {
        // Reveals only types in the current session pool, not every asset.
        foreach (var p in SessionPotionPool) RevealPotion(p.Type);
    }

    public void GivePotion(PotionData potionData, int potionDrinkCount = 1)
    {
        // Sets the held potion directly, with no animation and without dropping any potion already
        // held.
        HeldPotion = potionData;
        HeldPotionDrinkCount = potionDrinkCount;

        if (PotionAquired != null) PotionAquired();
    }

    public void PickedUpPotion(PotionPickup potion)
    {
        //Drop any potion if they already had one
        if (HeldPotion != null)
        {
            // Must run before HeldPotion is cleared and the drink count is overwritten, because
            // DropPotionSequence reads both to set up the dropped pickup.
            DropPotionSequence((TileBase)GameInfo.Player.LastSpace, HeldPotion).Play();
            HeldPotion = null;
        }
        HeldPotion = potion.Type.GetAsset();
        // Cleared by the callback PickUpPotionSequence appends once the flight ends.
        BottleInTransit = true;

        HeldPotionDrinkCount = potion.PotionDrinkCount;

        // Listeners hear of the new potion at once, before the flight animation plays.
        if (PotionAquired != null) PotionAquired();

        PickUpPotionSequence(potion).Play();
    }

    private Sequence PickUpPotionSequence(PotionPickup pickup)
    {
        // Expects an active PotionModule; the first active one found supplies the target slot and
        // canvas.
        var potionModule = FindObjectsOfType<PotionModule>().FirstOrDefault(m => m.Active);
        // Starts at the pickup's viewport position and ends at the slot's local position, with
        // size going from PickupPotionDeltaSize to the slot's size.
        Vector2 start = Camera.main.WorldToViewportPoint(pickup.transform.position);
        Vector2 end = potionModule.InventoryAnchorRectTransform.localPosition;
        Vector2 startDelta = PickupPotionDeltaSize;
        Vector2 endDelta = potionModule.InventoryAnchorRectTransform.sizeDelta;

        var seq = PotionMotionSequence(pickup, start, end, startDelta, endDelta, potionModule.ParentCanvas);
        seq.AppendCallback(delegate () { BottleInTransit = false; });
        return seq;
    }

    private Sequence DropPotionSequence(TileBase dropTile, PotionData potion)
    {
        var prefab = ActorFactory.Instance.PotionPickupPrefab;

        var potionModule = FindObjectsOfType<PotionModule>().FirstOrDefault(m => m.Active);
        // The slot UI is cleared at once, before the dropped bottle starts moving.
        potionModule.ClearPotionUi();

        // Start position of the pickup we are spawning
        Vector3 initialPotionPosition = Vector2.zero;

        RectTransform rt = potionModule.InventoryAnchorRectTransform;
        RectTransform canvasRT = potionModule.ParentCanvas.GetComponent<RectTransform>();

        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRT, rt.anchoredPosition, null,
            out initialPotionPosition);

        var anchoredPosition = rt.anchoredPosition;
        // Turns the slot's anchored position into a screen point; with canvas width 1920, scale
        // 0.5 and anchor (-100, 80) this gives (910, 40).
        anchoredPosition.x = (canvasRT.localScale.x * (canvasRT.sizeDelta.x + anchoredPosition.x));
        anchoredPosition.y = (canvasRT.localScale.y * anchoredPosition.y);

        initialPotionPosition = Camera.main.ScreenToWorldPoint(anchoredPosition);


        GameObject obj = Instantiate(prefab, initialPotionPosition, Quaternion.identity);
        var potionActor = obj.GetComponent<PotionPickup>();
        // Uses HeldPotion and HeldPotionDrinkCount, not the potion argument, so the caller must
        // still hold the old potion when this runs.
        potionActor.InitPotion(HeldPotion.Type, HeldPotionDrinkCount);
        potionActor.UpdateRefill();

        Sequence dropSequence = DOTween.Sequence();
        // One jump of AnimationJumpHeight to the tile's stand position over
        // PickupItemAnimationDuration; the pickup is placed on the tile only after it lands.
        dropSequence.Append(potionActor.transform.DOJump(dropTile.StandPosition, AnimationJumpHeight, 1,
            PickupItemAnimationDuration, false));
        dropSequence.AppendCallback(delegate
            {
                potionActor.Initialize(dropTile);
            });

        dropSequence.AppendCallback(() => AudioHelper.PlaySfx(GameInfo.SfxLibrary.ItemDropped)); //Play the potion dropping sfx

        return dropSequence;
    }

    #region Potion Pickup/Drop Sequence Motion
    private Sequence PotionMotionSequence(
        PotionPickup pickup,
        Vector2 from,
        Vector2 to,
        Vector2 startDeltaSize,
        Vector2 endDeltaSize,
        Canvas spawnCanvas)
    {
        //Spawn the moving potion
        var movingPotionUiGo = Instantiate(MovingPotionUiPrefab, spawnCanvas.transform);
        var potionUi = movingPotionUiGo.GetComponent<PotionUiSetter>();
        potionUi.DrinkCount = pickup.PotionDrinkCount;
        potionUi.PotionType = pickup.Type;

        var freeRefillsUi = movingPotionUiGo.GetComponentInChildren<FreeRefillsUiPotionSetter>(true);
        // The free-refill badge shows only for pickups with more than one drink.
        if (freeRefillsUi != null) freeRefillsUi.gameObject.SetActive(pickup.PotionDrinkCount > 1);

        var jumpingUi = movingPotionUiGo.GetComponentInChildren<JumpingItemUi>();
        var seq = jumpingUi.GetJumpSequence(from, to, startDeltaSize, endDeltaSize);

        // The flying UI copy is destroyed when its jump ends; callers append their own callbacks
        // after this one.
        seq.AppendCallback(delegate () { Destroy(movingPotionUiGo.gameObject); });
        return seq;
    }
    #endregion

    private void Update()
    {
        // Counts down each frame; with DrinkPotionCooldown 1 it reaches zero after about a second
        // of frames and may end slightly negative.
        if (_DrinkPotionCooldownTime > 0) _DrinkPotionCooldownTime -= Time.deltaTime;
    }

    //Called in use potion button and simulation
    public void UsePotionSequence(PotionData potion)
    {
        var potionModule = FindObjectsOfType<PotionModule>().FirstOrDefault(m => m.Active);

        // The charge is spent before the animation plays; the callbacks below use the captured
        // potion argument, so clearing HeldPotion here does not affect them.
        HeldPotionDrinkCount -= 1;
        if (HeldPotionDrinkCount <= 0) HeldPotion = null;

        potionModule.UpdatePotionUi();

        // Start position of the pickup we are spawning
        Vector3 initialPotionPosition = Vector2.zero;

        RectTransform rt = potionModule.InventoryAnchorRectTransform;
        RectTransform canvasRT = potionModule.ParentCanvas.GetComponent<RectTransform>();

        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRT, rt.anchoredPosition, null,
            out initialPotionPosition);

        var anchoredPosition = rt.anchoredPosition;
        // Same anchored-to-screen conversion as in DropPotionSequence, so the drunk bottle also
        // starts from the inventory slot.
        anchoredPosition.x = (canvasRT.localScale.x * (canvasRT.sizeDelta.x + anchoredPosition.x));
        anchoredPosition.y = (canvasRT.localScale.y * anchoredPosition.y);

        initialPotionPosition = Camera.main.ScreenToWorldPoint(anchoredPosition);

        //Spawn the moving potion
        var movingPotionWorldGo = Instantiate(MovingPotionWorldPrefab, initialPotionPosition, Quaternion.identity);
        movingPotionWorldGo.GetComponentInChildren<PotionUiSetter>().PotionType = potion.Type;

        Sequence seq = DOTween.Sequence();
        seq.Append(movingPotionWorldGo.transform
            .DOJump(GameInfo.Player.transform.position, UseAnimationJumpHeight, 1, UsePotionJumpDuration, false))
            ;
        // The ease applies to the whole sequence, including the jump to the player.
        seq.SetEase(UsePotionEase);

        //The player can't move while the potion plays
        GameInfo.Player.MovementDisabled = true;

        //Play different sfx for good/bad potions
        if(potion.Category != PotionCategory.Negative)
            seq.AppendCallback(() => AudioHelper.PlaySfx(GameInfo.SfxLibrary.UseGoodPotion));
        else
            seq.AppendCallback(() => AudioHelper.PlaySfx(GameInfo.SfxLibrary.UseBadPotion));

        seq.AppendCallback(delegate ()
        {
            Destroy(movingPotionWorldGo.gameObject);
            // The type is revealed and its effect applied only after the bottle lands.
            RevealPotion(potion.Type);
            Instance.ApplyPotionEffect(potion);

            //Be sure to invoke events before the player movement disabled flag goes back to false, some events may check that
            if (PotionUsed != null) PotionUsed(potion);

            GameInfo.Player.MovementDisabled = false;

        });

        seq.Play();
    }

    public void RevealPotion(PotionType potionType, bool skipNotification = false)
    {
        // Unknown is never revealed and raises no event.
        if (potionType == PotionType.Unknown) return;

        // The notification appears only the first time a type is revealed, and not at all when
        // skipNotification is set.
        if (!RevealedPotions.Contains(potionType) && !skipNotification)
        {
            NotificationController.Instance.AddNotification(
                NotificationController.NotifcationType.RevealedPotion,
                new JObject { { "PotionType", potionType.ToString() } },
                RevealNotificationDuration);
        }

        RevealedPotions.AddIfUnique(potionType);
        // Raised on every call, including for types that were already revealed.
        if (PotionRevealed != null) PotionRevealed(potionType);
    }

    public void ApplyPotionEffect(PotionData potion)
    {
        if (potion == null) return;

        // The perk multiplier scales the duration and the cast truncates it; 3 × 1.5 = 4.5 becomes
        // 4.
        int durationAmount = (int)(potion.DurationAmount * PerkStore.Instance.PotionDurationMultiplier);
        var statusType = potion.PotionStatusType.Type;

        //Add the status effect to the player
        ActorStatusFactory.ApplyStatus(GameInfo.Player, potion.PotionStatusType.Type, potion, potion.DurationType, durationAmount).Metadata = potion;

        // Backwash is not recorded, so LastPotionUsed keeps the potion drunk before it.
        if (potion.Type != PotionType.Backwash)
            LastPotionUsed = potion;
    }

    public bool CanActivateHeldPotion()
    {
        // Needs a held potion, an elapsed cooldown, and a player that exists and can move.
        if (HeldPotion == null || _DrinkPotionCooldownTime > 0) return false;
        return GameInfo.Player != null && GameInfo.Player.CanMove();
    }

    public void Reset()
    {
        LastPotionUsed = null;
        PotionRandomizer = null;
        RevealedPotions.Clear();
        SessionPotionPool.Clear();
        HeldPotion = null;

        // Clears the UI on every PotionModule, not only the active one.
        foreach (var m in FindObjectsOfType<PotionModule>()) m.ClearPotionUi();
    }

    public List<PotionData> GetEnabledPotions()
    {
        // Enabled assets, always excluding Unknown.
        return PotionAssets.Where(p => p.Enabled && p.Type != PotionType.Unknown).ToList();
    }

    /// <summary>
    /// Gets the next potion from the session potion pool.
    /// </summary>
    public static PotionData GetRandom(bool onlyGood = false)
    {
        // onlyGood skips the session randomizer and picks from the enabled, non-Negative pool
        // entries.
        if (onlyGood)
            return Instance.SessionPotionPool.Where(p => p.Enabled && p.Category != PotionCategory.Negative).ToList().PickRandom();

        if (Instance.PotionRandomizer == null)
        {
            // Because this is a snapshot, later changes to SessionPotionPool have no effect until
            // PotionRandomizer is set back to null.
            var potions = Instance.SessionPotionPool.ToArray();

            Instance.PotionRandomizer = new FilteredRandom<PotionData>(potions, 2);
            Instance.PotionRandomizer.PreventPattern = false;
        }

        return Instance.PotionRandomizer.GetNextRandom();
    }

    /// <summary>
    /// Draws potions of one category from the currently unlocked set for SetupPotionSessionPool.
    /// </summary>
    private class PotionSessionSetRandomizer
    {
        public PotionCategory Category { get; private set; }

        private int _HistoryLength = 3;
        public FilteredRandom<PotionData> PotionRandomizer;

        public PotionSessionSetRandomizer(PotionCategory category)
        {
            Category = category;
        }

        public void Init()
        {
            var filteredPotions = Singleton<ProgressController>.Instance.GetUnlockedPotions()
                .Where(p => p.Category == Category)
                .ToList();

            UnityEngine.Debug.Log($"Session Potion Set Randomizer: '{Category}' {string.Join(", ", filteredPotions.Select(p => p.Name))}");

            // Rebuilt only on first use or when the number of unlocked potions in this category
            // changes; otherwise the existing randomizer is reused with whatever state it holds.
            if (PotionRandomizer == null || PotionRandomizer._Collection.Count != filteredPotions.Count())
                PotionRandomizer = new FilteredRandom<PotionData>(filteredPotions, _HistoryLength);
        }

        public PotionData Next()
        {
            return PotionRandomizer.GetNextRandom();
        }
    }
}
