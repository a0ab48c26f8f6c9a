/*
 * Base for session events; each stamps local time on construction.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public abstract class SessionStat : IJsonSerializeable
{
    public DateTime TimeStamp;

    public abstract override string ToString();

    public SessionStat()
    {
        TimeStamp = DateTime.Now;
    }

    public virtual JObject ToJObject()
    {
        return JObject.FromObject(this);
    }

    public virtual void PopulateFromJObject(JToken token)
    {
        JsonConvert.PopulateObject(token.ToString(), this);
    }
}
