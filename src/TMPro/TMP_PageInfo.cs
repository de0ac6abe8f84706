/*
 * Records one page's range of character indices together with its ascender, baseline and descender
 * as floats.
 */
namespace TMPro
{
    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }
}
