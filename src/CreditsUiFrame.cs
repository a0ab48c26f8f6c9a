/*
 * Rolls the credits once the frame is activated. Entries are spawned into EntryContainer one after
 * another from their type's prefab, each followed by its WaitTime; a Break entry ends a group. A
 * group is held for GroupHoldTime, moved up out of the frame with the credits' ease, cleared, and
 * followed by TimeBetweenGroups. After the last group the UI returns to no state.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CreditsUiFrame : Module
{
    public CreditsData Credits;
    public RectTransform EntryContainer;
    public float GroupMoveTime = 1f;

    private bool _GroupHasEntries;

    protected override void OnActivated()
    {
        base.OnActivated();
        StartCoroutine(PlayCredits());
    }

    protected override void OnDeactivated()
    {
        StopAllCoroutines();
        ClearEntries();
        base.OnDeactivated();
    }

    IEnumerator PlayCredits()
    {
        foreach (var entry in Credits.Entries)
        {
            if (entry.Type == CreditsData.CreditEntryType.Break)
            {
                yield return EndGroup();
                continue;
            }

            // Types without a prefab (H3, Image) spawn nothing but still wait.
            var prefab = Credits.GetEntryPrefab(entry.Type);
            if (prefab != null)
            {
                var entryModule = Instantiate(prefab, EntryContainer);
                if (entryModule.Text != null)
                    entryModule.Text.text = entry.TextValue;
                _GroupHasEntries = true;
            }

            yield return new WaitForSeconds(entry.WaitTime);
        }

        yield return EndGroup();
        UiStateController.Instance.SetState(UiStateType.NONE);
    }

    IEnumerator EndGroup()
    {
        if (!_GroupHasEntries)
            yield break;

        yield return new WaitForSeconds(Credits.GroupHoldTime);
        yield return EntryContainer.DOAnchorPos(new Vector2(0, rectTransform.sizeDelta.y), GroupMoveTime)
            .SetEase(Credits.GroupMovementEase).WaitForCompletion();
        ClearEntries();
        yield return new WaitForSeconds(Credits.TimeBetweenGroups);
    }

    void ClearEntries()
    {
        foreach (Transform child in EntryContainer)
            Destroy(child.gameObject);
        EntryContainer.anchoredPosition = Vector2.zero;
        _GroupHasEntries = false;
    }
}
