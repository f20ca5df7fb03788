/*
 * True for null, empty or whitespace-only strings, such as "  ".
 */
namespace vbdotnet
{
    public static class StringManipulator
    {
        public static bool IsStringNullOrBlank(string s) => string.IsNullOrWhiteSpace(s);
    }
}
