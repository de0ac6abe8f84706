/*
 * Gives three render options numbered 0 to 2, declared without the Flags attribute.
 */
namespace TMPro
{
    public enum TextRenderFlags
    {
        Render = 0,
        DontRender = 1,
        GetPreferredSizes = 2
    }
}
