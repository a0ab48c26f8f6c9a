/*
 * Something that writes itself to a JSON object and fills itself back in from one; Progress keeps
 * and serializes its entries through these two methods.
 */
using Newtonsoft.Json.Linq;

public interface IJsonSerializeable
{
    JObject ToJObject();

    void PopulateFromJObject(JToken token);
}
