/*
 * Serializable pairing of an exit's type with the cell block it targets.
 */
using System;

[Serializable]
public class ExitSeedInfo
{
    public ExitType ExitType;
    public CellBlockType CellBlockTarget;
}
