/*
 * Records how a session ended, with floor, turns and play time; for floor 3 a quit reads "Ended
 * session (Quit) <cellblock> - 3".
 */
using System;

public class EndSessionStat : SessionStat
{
    public enum EndSessionType
    {
        Quit,
        Killed,
        Completed
    }
    
    public int Floor;
    public int TurnsTaken;

    public float PlayTime;
    public EndSessionType Type;
    public CellBlockType CellblockType;
    
    public override string ToString()
    {
        return $"Ended session ({Type.ToString()}) {CellblockType.ToString()} - {Floor}";
    }
}
