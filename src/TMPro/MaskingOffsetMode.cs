/*
 * Offers two masking offset units, Percentage as 0 and Pixel as 1.
 */
namespace TMPro
{
    public enum MaskingOffsetMode { Percentage, Pixel }
}
