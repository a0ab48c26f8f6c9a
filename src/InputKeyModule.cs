/*
 * Builds the list of input prompts. On each activation it destroys the previous entries and
 * instantiates one entry per configured InputKeyEntryData, initializing each and switching it
 * active so its Update polls input.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputKeyModule : Module
{
    public InputKeyEntryModule InputKeyModulePrefab;
    public Transform InputKeyContainer;
    public List<InputKeyEntryData> InputData;
    public List<InputKeyEntryModule> Entries = new List<InputKeyEntryModule>();

    /// <summary>
    /// Returns the first entry whose data has the given type, or null when none matches.
    /// </summary>
    public InputKeyEntryModule this[InputKeyEntryData.InputType type] => Entries.FirstOrDefault(e => e.InputKeyData.Type == type);

    protected override void OnActivated()
    {
        base.OnActivated();
        ClearInputKeyModules();
        SetupInputKeys();
    }

    private void ClearInputKeyModules()
    {
        foreach (InputKeyEntryModule inputKeyEntryModule in Entries)
        {
            Destroy(inputKeyEntryModule.gameObject);
        }
        // The list is emptied so that the indexer and the next clear see only the entries about to
        // be built.
        Entries.Clear();
    }

    private void SetupInputKeys()
    {
        foreach (InputKeyEntryData inputKeyEntryData in InputData)
        {
            SetupInputKey(inputKeyEntryData);
        }
    }

    private void SetupInputKey(InputKeyEntryData entry)
    {
        var inputKeyModule = Instantiate(InputKeyModulePrefab, InputKeyContainer);
        inputKeyModule.Init(entry);
        inputKeyModule.Active = true;
        Entries.Add(inputKeyModule);
    }
}
