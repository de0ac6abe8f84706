/*
 * Wraps a single byte as eight flags, with range-checked set, clear and read by a bit index from 0
 * to 7.
 */
using System;

public struct ByteBits
{

    public void SetBitOff(byte index)
    {
        if (index < 0 || index >= 8) throw new ArgumentOutOfRangeException();
        bits = (byte)(bits & ~(1 << index));
    }

    public void SetBitOn(byte index)
    {
        if (index < 0 || index >= 8) throw new ArgumentOutOfRangeException();
        bits = (byte)(bits | (1 << index));
    }

    public bool GetBit(byte index)
    {
        if (index < 0 || index >= 8) throw new ArgumentOutOfRangeException();
        return (bits & (1 << index)) != 0;
    }

    public static implicit operator string(ByteBits input)
    {
        // Gives binary text without leading zeros, so bits 5 gives "101".
        return Convert.ToString(Convert.ToInt32(input.bits), 2);
    }

    public byte bits;

}
