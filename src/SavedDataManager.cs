/*
 * Writes data as indented JSON to a file, replacing what the file held.
 */
using System.IO;
using Newtonsoft.Json;

public static class SavedDataManager
{
    public static void SaveJson(string path, object data)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
    }
}
