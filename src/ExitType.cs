/// <summary>
/// Kinds of exit; Floor, being zero, is the enum's default value.
/// </summary>
public enum ExitType
{
    Floor,
    CellBlockEntrance,
    UnlockableFloor,
    CharacterSelection,
    HardModeCellBlockEntrance,
    Hidden,
    Credits
}
