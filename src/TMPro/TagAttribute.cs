/*
 * Stores a tag attribute as a start index, a length and a hash code, all integers.
 */
namespace TMPro
{
    public struct TagAttribute { public int startIndex; public int length; public int hashCode; }
}
