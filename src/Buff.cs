/*
 * Serializable record of an active buff: its metadata plus display text for the description, the
 * source and the stack count, which defaults to empty.
 */
using UnityEngine;

[System.Serializable]
public class Buff
{
    public BuffData Metadata;
    public string Description;
    public string Source;

    public string StackText;

    public Buff(BuffData metadata, string description, string source, string stackText = "")
    {
        this.Metadata = metadata;
        this.Description = description;
        this.Source = source;
        this.StackText = stackText;
    }
}
