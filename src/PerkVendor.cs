/*
 * A vendor that offers one perk selection per visit. Start prepares new perks in PerkStore, enters
 * ReadyToVendor and builds a small random quip pool. In ReadyToVendor it plays random idle
 * animations; the first hit enters Vending and opens perk selection. A cancelled selection goes
 * back to ReadyToVendor. A chosen perk moves it to Idle, where it cheers and then loops idle quip
 * animations. Hits in any state except ReadyToVendor show a quip notification instead.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using _DataPersistance.Plunge;
using MonsterLove.StateMachine;

public class PerkVendor : InteractableActor
{
    public enum VendorStates
    {
        ReadyToVendor,
        Vending,
        Idle
    }


    public int HintQuipCount = 1;
    public int NonHintQuipCount = 2;
    public float CheerDuration = 3.0f;

    public float MinRandomIdleTime = 1.0f;
    public float MaxRandomIdleTime = 1.5f;

    private FilteredRandom<QuipCollectionData.Quip> _filteredQuipPool;

    public NotificationItemModule QuipNotificationPrefab;

    private StateMachine<VendorStates> _StateCtrl;

    private float _NextRandomIdleTime;

    protected void Start()
    {
        // Runs before anything else, so the perks are ready before the first hit can open the
        // selection.
        Singleton<PerkStore>.Instance.InitNewPerksForSelection();
        _StateCtrl = StateMachine<VendorStates>.Initialize(this);
        _StateCtrl.ChangeState(VendorStates.ReadyToVendor);
        FacingDirection = Direction.SouthWest;

        InitQuips();
    }

    /// <summary>
    /// Merges the general quips with the current cellblock's quips, when that cellblock has any,
    /// then draws the factory's hint and non-hint counts from each group. For example, counts of 1
    /// and 2 give a pool of three quips.
    /// </summary>
    private void InitQuips()
    {
        _filteredQuipPool = null;

        var cellblockAssetFactory = Singleton<CellBlockAssetFactory>.Instance;

        QuipCollectionData quips = cellblockAssetFactory.PerkVendorQuipsGeneral;
        QuipCollectionData perkVendorQuips_Current =
            cellblockAssetFactory.GetCurrentCellblockAssets().PerkVendorQuips;

        var localList = new List<QuipCollectionData.Quip>(quips.Quips);

        if (perkVendorQuips_Current != null)
        {
            localList.AddRange(perkVendorQuips_Current.Quips);
        }

        var chosenQuips = new List<QuipCollectionData.Quip>();
        chosenQuips.AddRange(localList.Where(e => e.Hint).ToList()
            .PickRandom(cellblockAssetFactory.PerkVendorQuipsHintCount));
        chosenQuips.AddRange(localList.Where(e => !e.Hint).ToList()
            .PickRandom(cellblockAssetFactory.PerkVendorQuipsNonHintCount));
        // The pool stays null until this line, and DisplayQuip returns early while it is null.
        _filteredQuipPool = new FilteredRandom<QuipCollectionData.Quip>(chosenQuips, 1);
    }

    protected override void Interact()
    {
        VendorStates states = _StateCtrl.State;
        if (states == VendorStates.ReadyToVendor)
        {
            _StateCtrl.ChangeState(VendorStates.Vending);
        }
        else
        {
            DisplayQuip();
        }
    }

    void ReadyToVendor_Enter()
    {
    }

    /// <summary>
    /// Counts down with frame time. When it reaches zero or below, it fires a random idle and
    /// resets to a random time between MinRandomIdleTime and MaxRandomIdleTime, so the first frame
    /// always triggers one.
    /// </summary>
    void ReadyToVendor_Update()
    {
        if (_NextRandomIdleTime <= 0.0f)
        {
            ReadyToVendor_TriggerRandomIdle();
            _NextRandomIdleTime = Random.Range(MinRandomIdleTime, MaxRandomIdleTime);
        }

        _NextRandomIdleTime -= Time.deltaTime;
    }

    void ReadyToVendor_TriggerRandomIdle()
    {
        Animator.SetTrigger("RandomIdle");
        Animator.SetFloat("RandomIdleQuipValue", Random.Range(0.0f, 1.0f));
    }

    private void Vending_Enter()
    {
        Singleton<MasterGameStateController>.Instance.StartPerkSelection(OnPerkSelectionStopped);
    }

    private void OnPerkSelectionStopped(PerkData selectedPerk)
    {
        if (selectedPerk == null)
        {
            _StateCtrl.ChangeState(VendorStates.ReadyToVendor);
            return;
        }

        _StateCtrl.ChangeState(VendorStates.Idle);
    }

    /// <summary>
    /// The state machine runs this as a coroutine. The cheer lasts CheerDuration seconds, and the
    /// quip loop then runs as its own coroutine.
    /// </summary>
    private IEnumerator Idle_Enter()
    {
        Animator.SetBool("Cheer", true);
        yield return new WaitForSeconds(CheerDuration);
        Animator.SetBool("Cheer", false);
        StartCoroutine(RandomIdleQuip());
        yield break;
    }

    IEnumerator RandomIdleQuip()
    {
        // The loop body runs at least once, and the state is checked only after each wait and
        // trigger.
        do
        {
            yield return new WaitForSeconds(Random.Range(MinRandomIdleTime, MaxRandomIdleTime));

            // With integer arguments the upper bound is excluded, so this sets 0 or 1.
            Animator.SetFloat("IdleQuipRand", Random.Range(0, 2));
            Animator.SetTrigger("IdleQuip");
        } while (_StateCtrl.State == VendorStates.Idle);
    }

    private void DisplayQuip()
    {
        if (_filteredQuipPool == null)
        {
            return;
        }

        QuipCollectionData.Quip quip = _filteredQuipPool.GetNextRandom();

        var container = new JObject
        {
            {"Text", quip.Text}
        };

        // Earlier quip notifications are cleared first, so only one quip is on screen; the new one
        // is added with a value of 2.
        Singleton<NotificationController>.Instance.ClearNotifications(NotificationController.NotifcationType.Quip);
        Singleton<NotificationController>.Instance.AddNotification(QuipNotificationPrefab, container, 2f);
    }
}
