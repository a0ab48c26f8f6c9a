/*
 * The inputs the keyboard remapping screen can rebind: the four diagonal moves. Saved by name in
 * InputRemappingStat.
 */
namespace input.remapping
{
    public enum InputType
    {
        move_key_Upleft,
        move_key_UpRight,
        move_key_DownRight,
        move_key_DownLeft
    }
}
