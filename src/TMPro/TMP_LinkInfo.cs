/*
 * Describes one link as a hash code plus a first index, a last index and a character count.
 */
namespace TMPro
{
    public struct TMP_LinkInfo
    {
        public int hashCode;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public int characterCount;
    }
}
