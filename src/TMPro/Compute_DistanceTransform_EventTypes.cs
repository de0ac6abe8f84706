/*
 * Declares a two-state enum, Processing then Completed, with implicit values 0 and 1.
 */
namespace TMPro
{
    public enum Compute_DistanceTransform_EventTypes { Processing, Completed }
}
