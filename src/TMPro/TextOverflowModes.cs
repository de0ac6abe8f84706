/*
 * Numbers six overflow modes explicitly, from 0 (Overflow) to 5 (Page).
 */
namespace TMPro
{
    public enum TextOverflowModes
    {
        Overflow = 0,
        Ellipsis = 1,
        Masking = 2,
        Truncate = 3,
        ScrollRect = 4,
        Page = 5,
    }
}
