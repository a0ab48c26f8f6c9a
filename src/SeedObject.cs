/*
 * Scriptable asset carrying tags, with a filter test: every non-empty include value must appear in
 * Tags and no non-empty exclude value may, compared case-insensitively.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SeedObject : ScriptableObject
{
    public List<string> Tags;

    public bool TagMatch(SeedTagFilters filters)
    {
        var includes = filters.GetIncludeValues();
        foreach (var includeVal in includes)
        {
            // Example: Tags ["Boss"] passes an include of "boss" but fails an exclude of "BOSS";
            // empty filters return true.
            if (!string.IsNullOrEmpty(includeVal) && !Tags.Any(v => v.Equals(includeVal, System.StringComparison.OrdinalIgnoreCase)))
                return false;
        }

        var excludes = filters.GetExcludeValues();
        foreach (var excludeVal in excludes)
        {
            if (!string.IsNullOrEmpty(excludeVal) && Tags.Any(v => v.Equals(excludeVal, System.StringComparison.OrdinalIgnoreCase)))
                return false;
        }

        return true;
    }

}
