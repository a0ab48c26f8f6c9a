/*
 * Binds one input key to localized label text and to an icon for each platform. Labels come from a
 * text entry that a lazily built cache fetches by Id. Current picks the icon instance for the
 * running platform and records whether it fell back to Default. InputDetected forwards to
 * InputController for the key kinds it handles.
 */
using System.Collections.Generic;
using System.Linq;
using localization;
using UnityEngine;


[CreateAssetMenu(fileName = "InputKeyData" , menuName = "Data/Input Key Data") ]
public class InputKeyEntryData : ScriptableObject
{
    public InputType Type;
    public InputController.InputKeyType InputKey;
    public string Id;
    InputItemCache textDataCache;
    /// <summary>
    /// The cache is built from Id once, on first use, so changing Id later has no effect; GetItem
    /// is still called on every read, and each label property reads it twice.
    /// </summary>
    InputText textData
    { 
        get
        {
            if (textDataCache == null)
            {
                textDataCache = new InputItemCache(Id);
            }
            return textDataCache.GetItem();
        }
    }
    /// <summary>
    /// When no text entry is found, each label returns an empty string instead of dereferencing
    /// null.
    /// </summary>
    public string ButtonLabel =>  textData == null ? string.Empty : textData.buttonlabel;
    public string PostButtonLabel => textData == null ? string.Empty : textData.postbuttonlabel;
    public string IconLabel =>  textData == null ? string.Empty : textData.iconlabel;
    public Instance Default;
    public List<PlatformInstance> Platforms;

    public Instance Current
    {
        get
        {
            // Takes the first platform entry whose list contains Application.platform; IsDefault
            // only changes as a side effect of reading Current, so it is stale until Current has
            // been read.
            var platform = Platforms.FirstOrDefault(p => p.Platform.Contains(Application.platform));
            IsDefault = platform == null;
            if(IsDefault) return Default;
            return platform.Instance;
        }
    }
    public bool IsDefault { get; private set; }

    public Sprite KeyBoardIcon;

    public bool InputDetected()
    {
        switch (InputKey)
        {
            case InputController.InputKeyType.Confirm:
                return InputController.GetConfirmationInput();
            case InputController.InputKeyType.Cancel:
                return InputController.GetCancelInput();
            case InputController.InputKeyType.Start:
            // Start and Menu both check the start button; every other key kind falls through and
            // returns false.
            case InputController.InputKeyType.Menu:
                return InputController.GetStartButtonInput();
        }
        return false;
    }

    [System.Serializable]
    public class Instance
    {
        public Sprite Icon;
    }

    [System.Serializable]
    public class PlatformInstance
    {
        public List<RuntimePlatform> Platform;
        public Instance Instance;
    }

    public enum InputType
    {
        Cancel,
        Select,
        Next,
        Prev,
        Skip,
        Back
    }
}
