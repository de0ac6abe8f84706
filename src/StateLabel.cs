/// <summary>
/// Lists nineteen state labels as an enum whose implicit values run from 0 (Idle) to 18 (Charge).
/// </summary>
public enum StateLabel
{
    Idle,
    Patrol,
    Attack,
    Die,
    Aim,
    Spin,
    Slide,
    Aggro,
    Start,
    End,
    Grab,
    Return,
    Hold,
    Grounded,
    Falling,
    Swimming,
    Flying,
    Reset,
    Charge,
}
