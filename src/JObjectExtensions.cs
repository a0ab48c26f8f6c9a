/*
 * JObject helper: reads a value by key, giving default when the object or the key is missing.
 */
using Newtonsoft.Json.Linq;

public static class JObjectExtensions
{
    public static T SafeGetValue<T>(this JObject jObject, string key)
    {
        JToken token;
        if (jObject == null || !jObject.TryGetValue(key, out token))
        {
            return default(T);
        }

        return token.ToObject<T>();
    }
}
