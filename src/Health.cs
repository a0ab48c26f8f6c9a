/*
 * Tracks an actor's health and armour, with armour absorbing damage first, and triggers the
 * actor's death when health runs out. Death is raised both from the health minimum event and by a
 * per-frame check in LateUpdate, each guarded against an actor already dying. Heals and armour
 * also arrive as broadcast messages carrying a target actor, which each Health filters to its own
 * actor. Heal amounts that land close together are summed into a single floating number.
 */
using System.Collections;
using Assets.Scripts.Utilites;
using UnityEngine;

public class Health : MonoBehaviour
{
#pragma warning disable 618
    public delegate void HealthDepleatedEventHandler(GridActorController actor, GameObject source);
#pragma warning restore 618

    public object lastDamageSource;

    public bool CheckHealthValues = true;

    public MinMaxEventInt HealthPoints;

    public MinMaxEventInt ArmorPoints;

    private bool m_RecentlyHealed = false;

    private int m_HealAmount = 0;

    private float m_HealAggregationTime = 0.1f;

    private IGridActor _Actor;

    public IGridActor Actor
    {
        get
        {
            // Looked up lazily on first use and cached; the setter can point it at a different
            // actor.
            if (_Actor == null)
            {
                _Actor = GetComponent<ActorBase>();
            }

            return _Actor;
        }
        set => _Actor = value;
    }

    public int TotalRemainingHitPoints
    {
        get
        {
            return HealthPoints.value + ArmorPoints.value;
        }
    }

    public void Start()
    {
        MessageController.StartListening("RecoverHealth", RecoverHealthListener);
        MessageController.StartListening("GiveArmor", GiveArmorListener);
        this.HealthPoints.OnValueMin += OnHealthReachedZero;
        // The armour cap comes from the shared game stats, so every actor gets the player's cap.
        this.ArmorPoints.max = Singleton<GameInfo>.Instance.GameStatsData.MaxPlayerArmor;
    }

    void OnHealthReachedZero(MinMaxInt healthPoints)
    {
        if (this.Actor != null && !this.Actor.IsDieing())
        {
            this.Actor.Death(this.lastDamageSource);
        }
    }

    void LateUpdate()
    {
        if (CheckHealthValues == false)
        {
            return;
        }
        // Catches health at or below zero even when the minimum event has not fired;
        // CheckHealthValues turns this check off.
        if (Actor != null && HealthPoints.value <= 0 && !this.Actor.IsDieing())
        {
            Actor.Death(lastDamageSource);
        }
    }

    public void TakeDamage(int amount, object source)
    {
        this.lastDamageSource = source;

        // Armour absorbs first: with 2 armour and 5 damage, armour is reduced by 5 and health by
        // the remaining 3.
        int armorToRemove = ArmorPoints.value;
        ArmorPoints.value -= amount;
        amount -= armorToRemove;
        if (amount > 0)
        {
            HealthPoints.value -= amount;
        }

        // Reward player for kill
        if (this.HealthPoints.value <= 0 && source is GameObject)
        {
            ActorBase playerActor = ((GameObject)source).GetComponent<ActorBase>();
            if (playerActor != null)
            {
                playerActor.KilledActor(this.Actor);
            }
        }
    }

    public void RecoverHealthListener(params object[] args)
    {
        ActorBase thisActor = args[0] as ActorBase;
        // Messages are broadcast to every Health; only the one whose actor matches the first
        // argument acts. The amount must be an int and the source a GameObject.
        if (Actor == null || !(Actor is ActorBase) || thisActor != (ActorBase)Actor)
        {
            return;
        }

        this.HealDamage((int)args[1], (GameObject)args[2]);
    }

    public void GiveArmorListener(params object[] args)
    {
        ActorBase thisActor = args[0] as ActorBase;
        if (this.Actor == null || !(this.Actor is ActorBase) || thisActor != (ActorBase)this.Actor)
        {
            return;
        }
        this.GainArmor((int)args[1]);
    }

    public void HealDamage(int amount, object source, bool display = true)
    {
        if (display)
        {
            m_HealAmount += amount;
            // Only the first heal in a window starts the coroutine; later heals add to the running
            // total it will show.
            if (!m_RecentlyHealed)
            {
                StartCoroutine(AggregatHealDisplayNumbers());
            }
        }

        // Health rises immediately even while its number is held back for display.
        HealthPoints.value += amount;
    }

    private IEnumerator AggregatHealDisplayNumbers()
    {
        m_RecentlyHealed = true;
        yield return new WaitForSeconds(m_HealAggregationTime);

        // The component may be destroyed while waiting, so the number is not shown then.
        if (this == null)
        {
            yield break;
        }

        ScrollingCombatText.Spawn(
                ((ActorBase)Actor).ActorOverheadNotificationPosition,
                m_HealAmount.ToString(),
                Singleton<GameInfo>.Instance.DamageNumberScrollDuration,
                Singleton<GameInfo>
                    .Instance
                    .GameStatsData
                    .Orange,
                DG.Tweening.Ease.OutBack);
        // Clears the total and reopens the window for the next heal.
        m_HealAmount = 0;
        m_RecentlyHealed = false;
    }

    public void GainArmor(int amount)
    {
        ArmorPoints.value += amount;
    }
}
