/*
 * Keeps a row of buff icons in step with BuffController.ActiveBuffs. On each OnBuffsUpdated event,
 * BuffIconModule compares the active buffs with its cached list. It spawns a BuffIconEntryModule
 * for each new buff and tells the entry of each removed buff to destruct. The cached list and
 * IconEntries are the shared state that Clear resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class BuffIconEntryModule : Module
{
    /// <summary>
    /// Seconds between starting the hide animation and destroying the object; should cover the
    /// length of the animation.
    /// </summary>
    public float DestructTime = 0.5f;

    public Buff  Buff;
    public bool Destroying;

    public Animator Animator;
    public Image Icon;
    public Text NumberText;

    public void Init(Buff buff, bool skipAnimation)
    {
        Icon.sprite   = buff.Metadata.IconData.BuffIconSprite;
        Buff = buff;

        Animator.SetBool("Show", true);
        NumberText.text = buff.StackText;
    }

    public void Destruct(bool skipAnimation)
    {
        // Guards against a second removal restarting the animation or queueing a second Destroy.
        if (Destroying)
            return;

        Destroying = true;
        if(skipAnimation)
        {
            Destroy(gameObject);
            return;
        }
        Animator.SetBool("Show", false);
        Destroy(gameObject, DestructTime);
    }

}

public class BuffIconModule : Module
{
    public List<BuffIconEntryModule> IconEntries = new List<BuffIconEntryModule>();
    public BuffIconEntryModule       BuffIconEntryPrefab;
    public Transform                 BuffIconEntryContainer;

    List<Buff> _CachedBuffs = new List<Buff>();

    protected override void OnActivated()
    {
        Singleton<BuffController>.Instance.OnBuffsUpdated += OnBuffsUpdated;
        OnBuffsUpdated(false);
        base.OnActivated();
    }

    /// <summary>
    /// Unsubscribes first so no event arrives mid-clear; because Clear empties the cache, the
    /// following call treats every active buff as new.
    /// </summary>
    protected override void OnDeactivated()
    {
        Singleton<BuffController>.Instance.OnBuffsUpdated -= OnBuffsUpdated;
        Clear();
        OnBuffsUpdated(false);
        base.OnDeactivated();
    }
    void OnBuffsUpdated(bool skipAnimation = false)
    {
        try
        {
            List<Buff> newBuffsEntries    = Singleton<BuffController>.Instance.ActiveBuffs.ToList();
            List<Buff> newCachedEntries   =
                newBuffsEntries.Except(_CachedBuffs).ToList();
            List<Buff> removedCachedEntries =
                _CachedBuffs.Except(newBuffsEntries).ToList();

            newCachedEntries.ForEach(b => AddBuff(b, skipAnimation));
            removedCachedEntries.ForEach(b => RemoveBuff(b, skipAnimation));
            // The cache is a copy, so later changes to the controller's collection cannot alter it
            // between updates.
            _CachedBuffs = new List<Buff>(newBuffsEntries);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            // On any failure, every icon and the cache are dropped, so the next update rebuilds
            // all icons from scratch.
            _CachedBuffs = new List<Buff>();
            Clear();
        }
    }
    void AddBuff(Buff buff, bool skipAnimation)
    {
        var newIconEntry = Instantiate(BuffIconEntryPrefab, BuffIconEntryContainer);
        newIconEntry.Init(buff, skipAnimation);
        IconEntries.AddIfUnique(newIconEntry);
    }

    void RemoveBuff(Buff buff, bool skipAnimation)
    {
        // Destroyed entries stay in IconEntries and compare equal to null after destruction, so
        // they are skipped; the first live match is used.
        var newIconEntry = IconEntries.FirstOrDefault(e => e != null && e.Buff == buff);
        if(newIconEntry != null)
            newIconEntry.Destruct(skipAnimation);
    }

    void Clear()
    {
        foreach (var iconEntry in IconEntries)
        {
            if (iconEntry != null)
                Destroy(iconEntry.gameObject);
        }
        _CachedBuffs.Clear();
        IconEntries.Clear();
    }
}
