/*
 * On activation, clears the previous icons and lists an icon for each active buff. Icons are found
 * by querying the container's children rather than being kept in a list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JournalUIBuffModule : Module
{
    public Transform IconContainer;
    public JournalUiBuffIconModule BuffIconPrefab;

    public List<JournalUiBuffIconModule> Entries => IconContainer.GetComponentsInChildren<JournalUiBuffIconModule>().ToList();

    protected override void OnActivated()
    {
        ClearEntries();
        CreateEntries();
        base.OnActivated();
    }

    private void CreateEntries()
    {
        var activeBuffs = Singleton<BuffController>.Instance.ActiveBuffs;
        // ToList iterates over a copy of the active buffs.
        activeBuffs.ToList().ForEach(CreateEntry);
    }
    
    private void CreateEntry(Buff buff)
    {
        var iconModule = Instantiate(BuffIconPrefab, IconContainer);
        iconModule.Init(buff);
    }

    private void ClearEntries()
    {
        foreach (JournalUiBuffIconModule entry in Entries)
        {
            Destroy(entry.gameObject);
        }
    }
}
