/*
 * Data for a buff: the effect it triggers, its icon, whether it may stack, and text looked up by
 * TextId.
 */
#region

using UnityEngine;

#endregion

[CreateAssetMenu(fileName = "BuffData", menuName = "Data/Buff")]
public class BuffData : ScriptableObject
{
    public EffectFactory.Effect ProccedEffect;
    public string TextId;

    /// <summary>
    /// StackText and Description both return an empty string when no text item is found.
    /// </summary>
    public string StackText
    {
        get
        {
            if (textData == null)
            {
                return string.Empty;
            }

            return textData.stackttext;
        }
    }

    public string Description
    {
        get
        {
            if (textData == null)
            {
                return string.Empty;
            }

            return textData.description;
        }
    }
    
    /// <summary>
    /// The cache is built once, with the TextId in place at first access; a later change to TextId
    /// does not rebuild it.
    /// </summary>
    private localization.BuffText textData
    {
        get
        {
            if (textDataCache == null)
            {
                textDataCache = new localization.BuffItemCache(TextId);
            }

            return textDataCache.GetItem();
        }
    }

    public BuffIconData IconData;
    public bool AllowMultipleApplications;
    
    private localization.BuffItemCache textDataCache;
}
