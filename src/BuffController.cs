/*
 * Keeps the list of active buffs. Every add or remove raises OnBuffsUpdated and passes along
 * whether listeners should skip animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffController : Singleton<BuffController>
{
    public List<Buff> ActiveBuffs;

    public class ActiveBuff
    {
        public Buff Buff;
        public GameObject SpawnedEffectInstance;
    }

    public delegate void OnBuffsUpdatedHandler(bool skipAnimation);

    public event OnBuffsUpdatedHandler OnBuffsUpdated;

    public void AddBuff(Buff buff, bool skipAnimation = false)
    {
        // The event fires even when the list did not change.
        ActiveBuffs.AddIfUnique(buff);
        UpdateBuffs(skipAnimation);
    }

    public void RemoveBuff(Buff buff, bool skipAnimation = false)
    {
        ActiveBuffs.SafeRemove(buff);
        UpdateBuffs(skipAnimation);
    }

    private void UpdateBuffs(bool skipAnimation)
    {
        // The null check means an add or remove with no subscribers just updates the list.
        if (OnBuffsUpdated != null)
        {
            OnBuffsUpdated(skipAnimation);
        }
    }
}
