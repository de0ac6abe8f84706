/*
 * Lists three tag units with explicit values: Pixels 0, FontUnits 1 and Percentage 2.
 */
namespace TMPro
{
    public enum TagUnits { Pixels = 0, FontUnits = 1, Percentage = 2 }
}
