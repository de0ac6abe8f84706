/*
 * Defines three masking types with explicit values 0, 1 and 2, from MaskOff to MaskSoft.
 */
namespace TMPro
{
    public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }
}
