/// <summary>
/// Six camera placements: above, below, center, left, right or front.
/// </summary>
public enum QuadJetCameraState
{
    ABOVE,
    BELOW,
    CENTER,
    LEFT,
    RIGHT,
    FRONT,
}
