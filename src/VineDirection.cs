/// <summary>
/// Lists five vine directions, NEG_Y followed by four X and Z axis directions, valued 0 to 4.
/// </summary>
public enum VineDirection 
{ 
    NEG_Y, 
    POS_X, 
    NEG_X, 
    POS_Z, 
    NEG_Z, 
}
