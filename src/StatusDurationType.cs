/*
 * Status duration kinds; Floors shares Floor's value 1, so both compare equal.
 */
namespace Scripts.Model
{
    public enum StatusDurationType
    {
        Turns,
        Floor,
        Floors = Floor,
        Tile,
        Instant,
        Forever
    }
}
