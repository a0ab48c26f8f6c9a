/*
 * Turns the include and exclude filter text into lists of lowercase tags.
 */
using System.Linq;

[System.Serializable]
public class SeedTagFilters
{
    public string Includes;
    public string Excludes;

    public string[] GetIncludeValues()
    {
        return ParseFilterValues(Includes);
    }

    public string[] GetExcludeValues()
    {
        return ParseFilterValues(Excludes);
    }

    private static string[] ParseFilterValues(string filterString)
    {
        if (string.IsNullOrEmpty(filterString))
            return new string[0];

        // Entries can be separated by ';' or ','. For example, "Ice; Lava" becomes "ice" and
        // "lava". Empty entries from "a,,b" survive as "" and are skipped by FloorMatch.
        return filterString.Split(';', ',')
            .Select(s => s.Trim().ToLower())
            .ToArray();
    }
}
