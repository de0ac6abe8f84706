/// <summary>
/// Names the two vibration motors, with LEFT as 0 and RIGHT as 1.
/// </summary>
public enum VibrationMotor
{
    LEFT, 
    RIGHT, 
}
