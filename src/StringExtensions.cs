/*
 * String helper: Exists is true for a string with at least one character, false for null or "".
 */
public static class StringExtensions
{
    public static bool Exists(this string value)
    {
        return !string.IsNullOrEmpty(value);
    }
}
