/*
 * Wraps an int as 32 flags, with range-checked set, clear and read by a bit index from 0 to 31.
 */
using System;

public struct IntBits
{

    public void SetBitOff(int index)
    {
        if (index < 0 || index >= 32) throw new ArgumentOutOfRangeException();
        bits = bits & ~(1 << index);
    }

    public void SetBitOn(int index)
    {
        if (index < 0 || index >= 32) throw new ArgumentOutOfRangeException();
        // Setting bit 31 makes bits negative, and the string conversion then shows all 32
        // two's-complement digits.
        bits = bits | (1 << index);
    }

    public bool GetBit(int index)
    {
        if (index < 0 || index >= 32) throw new ArgumentOutOfRangeException();
        return (bits & (1 << index)) != 0;
    }

    public static implicit operator string(IntBits input)
    {
        return Convert.ToString(input.bits, 2);
    }

    public int bits;

}
