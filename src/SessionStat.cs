/*
 * Base for session events; each stamps local time on construction.
 */
using System;

public abstract class SessionStat : IJsonSerializeable
{
    public DateTime TimeStamp;

    public abstract override string ToString();

    public SessionStat()
    {
        TimeStamp = DateTime.Now;
    }
}
